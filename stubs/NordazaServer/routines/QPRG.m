QPRG ; Stand-in for the server routine QPRG, written from the client's calls: program dialog, text lines PRG(n) of program PRGNAME kept in ^QPRG
 Q
SAVE ; keeps the text PRG(n) as ^QPRG(PRGNAME,"T",n)
 Q:$G(PRGNAME)=""  K ^QPRG(PRGNAME,"T") M ^QPRG(PRGNAME,"T")=PRG
 Q
ABL ; files the text PRG(n) away as version ^QPRG(PRGNAME,"A",$H,n)
 Q:$G(PRGNAME)=""  N H S H=$H K ^QPRG(PRGNAME,"A",H) M ^QPRG(PRGNAME,"A",H)=PRG
 Q
