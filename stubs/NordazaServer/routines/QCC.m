QCC ; Stand-in for the server routine QCC (login, client/year, languages, space check, menus, dialogs) working on ^Z, ^ZDA, ^QSYS, ^QME, ^QM, ^QTEMP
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
MENUNEXT(Q) ; menu entry after memo Q for user group %BG as "memo text" (^QME("ME",group,memo)=text; numeric subscripts are the tree), "" past the last
 N M Q:$G(%BG)="" "" S M=Q F  S M=$O(^QME("ME",%BG,M)) Q:M=""  Q:M'=+M
 Q:M="" "" Q M_" "_^QME("ME",%BG,M)
MENUINFO(M) ; parameters of memo M: "J§para§memo..." kept in ^QME("ME",group,memo,"P"), "" when it takes none
 Q:($G(%BG)="")!(M="") "" Q $G(^QME("ME",%BG,M,"P"))
MAX(D) ; last numbers of edits, modes and indicators of dialog D (default %DN) as edits§modes§indicators
 S:$G(D)="" D=$G(%DN) Q:D="" ""
 Q +$O(^QM(D,0,"EDIT",""),-1)_$C(167)_+$O(^QM(D,0,"MODU",""),-1)_$C(167)_+$O(^QM(D,0,"INDI",""),-1)
EDIT(D,N) ; definition of edit N of dialog D (^QM(D,0,"EDIT",N))
 Q:D="" "" Q $G(^QM(D,0,"EDIT",+N))
MODU(D,N) ; mode of edit N of dialog D (^QM(D,0,"MODU",N)): 1 disabled, 2 read-only (see INIT^WQMD)
 Q:D="" "" Q $G(^QM(D,0,"MODU",+N))
INDI(D,N) ; indicator N of dialog D (^QM(D,0,"INDI",N))
 Q:D="" "" Q $G(^QM(D,0,"INDI",+N))
GETKEYS(D) ; function keys F5-F12, X1-X32, M1-M32 of dialog D (records ^QM(D,0,"FKT",key)) joined by $$FF up to the last one defined
 N I,K,L,R S L=0,R="" Q:D="" ""
 F I=1:1:72 S K=$S(I<9:"F"_(I+4),I<41:"X"_(I-8),1:"M"_(I-40)),R(I)=$G(^QM(D,0,"FKT",K)) S:$D(^(K))#2 L=I
 F I=1:1:L S R=R_$S(I>1:$$FF,1:"")_R(I)
 Q R
PRINTER(Q) ; printer after port Q as port§printer§location§paper format (^Z("PRINTER",port)=printer§location§format), "" past the last
 N P S P=$O(^Z("PRINTER",Q)) Q:P="" "" Q P_$C(167)_^Z("PRINTER",P)
GETROW(D,R,B,E) ; cells B to E of row R of the table of dialog D (^QTEMP($J,"GRID",D,R,col)=text§attributes), each followed by $$FF
 N C,S S S="" F C=B:1:E S S=S_$G(^QTEMP($J,"GRID",D,R,C))_$$FF
 Q S
GETCELL(D,R,C) ; cell C of row R of the table of dialog D
 Q $G(^QTEMP($J,"GRID",D,R,C))
INIMNU() ; starts the menu tree ^QME("ME",999,i,j,..)="memo§name§image§§§§groups" (a node with children is a folder): answers the root's name
 Q $P($G(^QME("ME",999)),$C(167),2)
GETMNU(P) ; children of tree node P ("" root, else "i,j,..,") as index§memo§name§image§ each, index i+1 for a folder, -(i+1) for a table;
 ; tables only of group %BG (^QME("ME",group,memo), 999 all); when editing group BGTEST all, image 1/0 for ticked or not
 N N,S,V,T,R S N=$$NODE(P),T=$G(BGTEST),R="",S=""
 F  S S=$O(@N@(S)) Q:S=""  Q:S'=+S  S V=$G(^(S)) D
 . I $D(@N@(S))>9 S R=R_(S+1)_$C(167)_$P(V,$C(167),1,3)_$C(167) Q
 . I T="",$G(%BG)'=999,'($D(^QME("ME",$G(%BG),$P(V,$C(167))))#2) Q
 . S R=R_(-S-1)_$C(167)_$P(V,$C(167),1,2)_$C(167)_$S(T="":$P(V,$C(167),3),1:$G(^QTEMP($J,"MNU",P_S),$D(^QME("ME",T,$P(V,$C(167))))#2))_$C(167)
 Q R
NODE(P) ; tree node of path P ("i,j,..")
 N N,I S N=$NA(^QME("ME",999))
 F I=1:1:$L(P,",") S:$P(P,",",I)'="" N=$NA(@N@($P(P,",",I)))
 Q N
FIND(M) ; first table node with memo M in the tree, "" if none
 N Q,F S Q=$NA(^QME("ME",999)),F="" Q:M="" ""
 F  S Q=$Q(@Q) Q:Q=""  Q:$QS(Q,1)_$QS(Q,2)'="ME999"  Q:$QS(Q,3)'=+$QS(Q,3)  I $D(@Q)=1,$P(@Q,$C(167))=M S F=Q Q
 Q F
PATH(Q,L) ; tree path "i,j,.." of node Q down to level L (default: Q's own)
 N P,I S P="" F I=3:1:$G(L,$QL(Q)) S P=P_$S(I>3:",",1:"")_$QS(Q,I)
 Q P
GETMNUPI(M) ; tree path "i,j,.." of the folder holding memo M (the parent AbsIndex of its item), "" if not in the tree or at the top
 N Q S Q=$$FIND(M) Q:Q="" "" Q $$PATH(Q,$QL(Q)-1)
SELECTM(M) ; makes M the current memo MEMO: answers its tree path "i,j,..", "" if not in the tree
 N Q S MEMO=M,Q=$$FIND(M) Q:Q="" "" Q $$PATH(Q)
INI998(G) ; starts editing the menu of group G: no ticks changed yet, GETMNU shows G's own (^QME("ME",G,memo)) until SETMNU
 K ^QTEMP($J,"MNU") Q
SETMNU(P,F) ; ticks (F=1) or unticks tree node P ("i,j,..") for the group being edited
 S ^QTEMP($J,"MNU",P)=''F Q
SAV998(G) ; keeps the changed ticks in group G: ^QME("ME",G,memo)=name for a ticked table, killed for an unticked one
 N P,V S P=""
 F  S P=$O(^QTEMP($J,"MNU",P)) Q:P=""  S V=$G(@$$NODE(P)) I $P(V,$C(167))'="" D
 . I ^QTEMP($J,"MNU",P) S ^QME("ME",G,$P(V,$C(167)))=$P(V,$C(167),2) Q
 . K ^QME("ME",G,$P(V,$C(167)))
 K ^QTEMP($J,"MNU") Q
ENDMNU ; ends the menu tree: drops unsaved ticks
 K ^QTEMP($J,"MNU") Q
VARSAVE(%K) ; keeps the dialog's variables (locals not starting with %, and %FS %FSTB %FUNK %SCRB) under key %K
 N %V K ^QTEMP($J,"VAR",%K) S %V="%"
 F  S %V=$$NEXTVAR(%V) Q:%V=""  M ^QTEMP($J,"VAR",%K,%V)=@%V
 Q
VARLOAD(%K) ; replaces the dialog's variables by those kept under key %K
 D KILLV,LOADVARS(%K) Q
LOADVARS(%K) ; sets the variables kept under key %K, keeping the others
 N %V S %V="" F  S %V=$O(^QTEMP($J,"VAR",%K,%V)) Q:%V=""  K @%V M @%V=^QTEMP($J,"VAR",%K,%V)
 Q
KILLV ; kills the live dialog variables
 N %V S %V="%" F  S %V=$$NEXTVAR(%V) Q:%V=""  K @%V
 Q
NEXTVAR(%V) ; dialog variable after name %V, "" past the last
 F  S %V=$O(@%V) Q:%V=""  Q:$E(%V)'="%"  Q:" %FS %FSTB %FUNK %SCRB "[(" "_%V_" ")
 Q %V
KILLVARS(D) ; drops the variables kept under key D
 K ^QTEMP($J,"VAR",D) Q
DESTROY(D) ; dialog D is closed: its kept variables and table, and the live variables when D is the active dialog %DN
 K ^QTEMP($J,"VAR",D),^QTEMP($J,"GRID",D) Q:$G(%DN)'=D
 D KILLV K %DN Q
PR(%K,%T) ; input %T (a quote comes as $$FF) for the field %K (a local) of dialog %DN: the check code ^QM(%DN,0,"PR",%K) runs with X=input and may change X,
 ; set %F (refusal text) or %KFOCUS; answers 0§refusal, or 1§value§%KFOCUS after setting the field (not when testing: %KFOCUS defined and "")
 N X,%F,%O Q:%K'?1(1"%",1A).AN "0"_$C(167)_"Ungueltiges Feld "_%K
 S X=$TR(%T,$$FF,""""),%O=($D(%KFOCUS)#2)&($G(%KFOCUS)="")
 X:$G(%DN)'="" $G(^QM(%DN,0,"PR",%K))
 Q:$G(%F)'="" "0"_$C(167)_%F
 S:'%O @%K=X Q "1"_$C(167)_X_$C(167)_$G(%KFOCUS)
WAITING(J) ; 1 while job J is alive and marked waiting (^QTEMP(J,"WAIT")), else 0
 Q:J'?1.N 0 Q ($D(^QTEMP(J,"WAIT"))#2)&$ZGETJPI(J,"ISPROCALIVE")
FF() ; the client's mark: its charset's reading of byte 255, $C(255) or under UTF-8 the replacement character
 Q $S($ZCHSET="UTF-8":$C(65533),1:$C(255))
