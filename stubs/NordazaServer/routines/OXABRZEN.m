OXABRZEN ; Stand-in for the server routine OXABRZEN, written from the client's calls: web requests to billing centres, per client %MI and key ORB
 Q
GetURL(Z,OP) ; address (after the base URL) of operation OP of centre Z: ^OCONF(%MI,ORB,"WEB","ABRECHNUNG",Z,"URL",OP)
 Q:'$$OK(OP) "" Q $G(^OCONF(%MI,ORB,"WEB","ABRECHNUNG",Z,"URL",OP))
GetHeaderData(Z,OP,S) ; request header of OP as "name,value" entries joined by S: ^ORECHZEN(%JOB,%MI,ORB,"WEB",Z,OP,"REQUEST","HEADER",name)=value
 N N,R S N="",R="" Q:'$$OK(OP) ""
 F  S N=$O(^ORECHZEN(%JOB,%MI,ORB,"WEB",Z,OP,"REQUEST","HEADER",N)) Q:N=""  S R=R_$S(R="":"",1:S)_N_","_^(N)
 Q R
GetBodyData(Z,OP) ; request body of OP: the lines ^ORECHZEN(%JOB,%MI,ORB,"WEB",Z,OP,"REQUEST","BODY",n) joined
 N N,R S N="",R="" Q:'$$OK(OP) ""
 F  S N=$O(^ORECHZEN(%JOB,%MI,ORB,"WEB",Z,OP,"REQUEST","BODY",N)) Q:N=""  S R=R_^(N)
 Q R
OK(OP) ; logged in (%JOB), client %MI and key ORB set, operation given
 Q ($G(%JOB)'="")&($G(%MI)'="")&($G(ORB)'="")&(OP'="")
