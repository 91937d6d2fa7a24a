NZSRV ; Stand-in for the NORDAZA database server: one job per client socket, wire protocol as in 001 Models/Database
 Q
SES ; session entry: principal device is the client socket (socat ... nofork)
 S $ET="D END^NZSRV" U $P:(NODELIMITER)
 F  S %NZM=$$REQ() Q:%NZM=""  S %NZO=$E(%NZM),%NZM=$E(%NZM,2,$L(%NZM)) D
 . I %NZO="X" D X(%NZM) Q
 . S %NZM=$S(%NZO="/":$$CON(%NZM),%NZO="A":$$AUT(%NZM),%NZO="R":$$REG(%NZM),%NZO="C":$$CHG(%NZM),%NZO="L":$S($$OK():1,1:"0Nicht angemeldet"),1:"0Unbekannte Operation "_%NZO)
 . U $P W %NZM,$C(0) I %NZO="L",%NZM=1 D END
 D END
REQ() ; one request: len_lo, len_hi (base 0x100, 0x80 for UTF-8), op char, payload; "" at end of stream
 N H,N R H#2 Q:$L(H)<2 ""
 S N=$A(H)+($S($ZCHSET="UTF-8":128,1:256)*$A(H,2)) Q:'N ""
 R H#N Q:$L(H)<N "" Q H
CON(P) ; Connect uci[,vg]/code: info "job/$ZV/level/charset" or '0',1,reason (1 activation, 2 licence, 3 UCI)
 N U,C,L S U=$P($P(P,"/"),","),C=$P(P,"/",2),L=$G(^%NZSRV("CFG","LICENSES"))
 I C'="" Q "0"_$C(1)_1
 I L'="",$$LIVE()'<L Q "0"_$C(1)_2
 I '$$UCI(U) Q "0"_$C(1)_3
 K ^%NZSRV("JOB",$J) D USE(U)
 Q $J_"/"_$ZVERSION_"/"_^%NZSRV("JOB",$J,"LVL")_"/"_$ZCHSET
AUT(P) ; Authenticate user/password/deviceId against ^%NZSRV("USER",user)=password, ("USER",user,"DEV",deviceId) at level 3
 N U,W,D S U=$P(P,"/"),W=$P(P,"/",2),D=$P(P,"/",3)
 Q:'$D(^%NZSRV("JOB",$J)) "0Nicht verbunden"
 I $S(U="":1,1:'($D(^%NZSRV("USER",U))#2)) Q "0Benutzername oder Passwort falsch"
 I ^%NZSRV("USER",U)'=W Q "0Benutzername oder Passwort falsch"
 I ^%NZSRV("JOB",$J,"LVL")=3,$S(D="":1,1:'$D(^%NZSRV("USER",U,"DEV",D))) Q "0Geraet nicht freigegeben"
 S ^%NZSRV("JOB",$J,"AUTH")=U Q 1_U
REG(P) ; Register ident/surname/forenames/dob/user/deviceId/password/email/language: kept in ^%NZSRV("REG",user,deviceId)
 N U,D S U=$P(P,"/",5),D=$P(P,"/",6)
 Q:'$D(^%NZSRV("JOB",$J)) "0Nicht verbunden"
 I $L(P,"/")'=9!(U="")!(D="") Q "0Registrierungsdaten unvollstaendig"
 S ^%NZSRV("REG",U,D)=P Q 1
CHG(P) ; Change uci[,vg]: answers the security level of the new UCI
 N U S U=$P(P,",")
 Q:'$$OK() "0Nicht angemeldet"
 I '$$UCI(U) Q "0UCI "_U_" nicht vorhanden"
 D USE(U) Q 1_^%NZSRV("JOB",$J,"LVL")
X(%NZQ) ; Query: '1', output, 0, '1', 0,0,0 or '1', partial output, 0, '0', error, 0,0,0
 I '$$OK() W "0Nicht angemeldet",$C(0,0,0) Q
 W 1 N $ET S $ET="ZG "_$ZLEVEL_":XE^NZSRV" X %NZQ
 U $P W $C(0),1,$C(0,0,0) Q
XE S $ET="D END^NZSRV" U $P W $C(0),0,$ZSTATUS,$C(0,0,0) S $EC="" Q
OK() ; connected, and level 1 or authenticated
 Q $D(^%NZSRV("JOB",$J,"AUTH"))!($G(^%NZSRV("JOB",$J,"LVL"))=1)
USE(U) ; switch to the UCI's global directory; its level holds for this connection
 S $ZGBLDIR=$ZDIRECTORY_U_".gld",^%NZSRV("JOB",$J)=U,^%NZSRV("JOB",$J,"LVL")=$$LVL(U) Q
LVL(U) ; security level: per UCI, then global, then environment, else 1
 N E S E=$ZTRNLNM("NORDAZA_LEVEL")
 Q $G(^%NZSRV("CFG","LEVEL",U),$G(^%NZSRV("CFG","LEVEL"),$S(E'="":E,1:1)))
UCI(U) ; a UCI exists when DATADIR/UCI.gld does
 Q:(U="")!(U["/")!(U["*")!(U["?") 0
 N F S F=$ZSEARCH("",255),F=$ZSEARCH($ZDIRECTORY_U_".gld",255) Q F'=""
LIVE() ; connected sessions besides this one
 N J,N S J="",N=0
 F  S J=$O(^%NZSRV("JOB",J)) Q:J=""  I J'=$J S:$ZGETJPI(J,"ISPROCALIVE") N=N+1 K:'$ZGETJPI(J,"ISPROCALIVE") ^%NZSRV("JOB",J)
 Q N
END ; end of session
 S $ET="H" S:$EC'="" ^%NZSRV("ERR",$J)=$ZSTATUS K ^%NZSRV("JOB",$J) H
STOP ; used by stop: ends all sessions
 N J S J=""
 F  S J=$O(^%NZSRV("JOB",J)) Q:J=""  I $ZGETJPI(J,"ISPROCALIVE") I $ZSIGPROC(J,15)
 Q
