QFET ; Stand-in for the server routine QFET: table entries ^QTAB(table,key)
 Q
T(T,K) ; entry K of table T
 Q:(T="")!(K="") "" Q $G(^QTAB(T,K))
