QMCC ; Stand-in for the server routine QMCC: rows of the tables ^QTAB(table,key)
 Q
GETTABROW(T,K) ; row after key K of table T as key§value, "" past the last
 N N Q:T="" "" S N=$O(^QTAB(T,K)) Q:N="" "" Q N_$C(167)_^QTAB(T,N)
