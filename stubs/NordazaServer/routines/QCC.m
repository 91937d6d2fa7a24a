QCC ; Stand-in for the server routine QCC (login, client/year, languages, space check) working on ^Z, ^ZDA, ^QSYS, ^QTEMP
 Q
LOGIN(U,P) ; user id for login name U (^Z("PC",id,1), default the id) and password P (^Z("PC",id,4)); "" when refused
 N I S I="" Q:U="" ""
 F  S I=$O(^Z("PC",I)) Q:I=""  Q:$G(^Z("PC",I,1),I)=U
 Q:I="" "" Q:$G(^Z("PC",I,4))'=P ""
 S %USER=I,%JOB=$J,%DL=$C(167),%HOME=$ZPARSE($ZGBLDIR,"NAME"),%SYS=$ZTRNLNM("NORDAZA_SYSUCI"),%LAN=$G(^Z("PC",I,6),"D")
 S:%SYS="" %SYS="SYS" S:$G(^Z("PC",I,5))'="" %BG=^Z("PC",I,5)
 Q I
LOGOUT ; ends the login: temporary data of the job and the login variables
 K ^QTEMP($J) I $G(%SYS)'="" K ^[%SYS]Z("IP",$J),^[%SYS]Z("PORT",$J),^[%SYS]Z("EXE",$J)
 K %USER,%JOB,%DL,%HOME,%SYS,%LAN,%BG,%MI,%WJ,%HDD,%SO
 Q
INIT() ; lists clients ^ZDA("MI",c)=name and years ^ZDA("WJ",c,year) into ^QTEMP(job); answers the user's last client§year (^ZDA("MD",user))
 N C K ^QTEMP($J,"MI"),^QTEMP($J,"WJ") S C=""
 F  S C=$O(^ZDA("MI",C)) Q:C=""  S ^QTEMP($J,"MI",C)=^ZDA("MI",C) M ^QTEMP($J,"WJ",C)=^ZDA("WJ",C)
 Q:$G(%USER)="" "" Q $P($G(^ZDA("MD",%USER)),$C(167),1,2)
SPEICHERNMDWJ ; keeps client %MI and year %WJ as the user's last choice
 S:$G(%USER)'="" $P(^ZDA("MD",%USER),$C(167),1,2)=$G(%MI)_$C(167)_$G(%WJ)
 Q
NUMTOLAN(N) ; name of language N (^QSYS("LAN",N)=char§name), "" past the last; sets %LAN to its char
 Q:'$D(^QSYS("LAN",+N)) "" S %LAN=$P(^QSYS("LAN",+N),$C(167)) Q $P(^QSYS("LAN",+N),$C(167),2)
GETLANNU() ; number of the language %LAN, -1 if none
 N N S N="" F  S N=$O(^QSYS("LAN",N)) Q:N=""  Q:$P(^QSYS("LAN",N),$C(167))=$G(%LAN)
 Q $S(N="":-1,1:N)
SPACETST() ; 1 when a block limit ^QSYS("SPACE") is set for the database
 Q $D(^QSYS("SPACE"))#2
SPACE() ; 2 full, 1 above 90 %, 0 otherwise: used blocks of the UCI's region against ^QSYS("SPACE")
 N M,U S M=+$G(^QSYS("SPACE")),U=$V("TOTALBLOCKS","DEFAULT")-$V("FREEBLOCKS","DEFAULT")
 Q $S('M:0,U'<M:2,U*10'<(M*9):1,1:0)
MENUNEXT(Q) ; menu entry after memo Q for user group %BG as "memo text" (^QME("ME",group,memo)=text), "" past the last
 N M Q:$G(%BG)="" "" S M=$O(^QME("ME",%BG,Q)) Q:M="" "" Q M_" "_^QME("ME",%BG,M)
MENUINFO(M) ; parameters of memo M: "J§para§memo..." kept in ^QME("ME",group,memo,"P"), "" when it takes none
 Q:($G(%BG)="")!(M="") "" Q $G(^QME("ME",%BG,M,"P"))
