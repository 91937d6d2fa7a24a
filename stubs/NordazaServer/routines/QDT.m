QDT ; Stand-in for the server routine QDT: %H ($H) to %DT (dd.mm.yyyy) and %UZ (hh:mm:ss); a date text in %EG is taken instead, %F set if invalid
 N D,H S H=1 I $G(%EG)'="" D  Q:H=""
 . S D=$TR(%EG,"/-",".."),H=""
 . I D?1.2N1"."1.2N1"."4N S H=$$FUNC^%DATE($P(D,".",2)_"/"_$P(D,".")_"/"_$P(D,".",3)) I H'="",$ZD(H,"DD.MM.YEAR")'=($TR($J($P(D,"."),2)_"."_$J($P(D,".",2),2)," ","0")_"."_$P(D,".",3)) S H=""
 . I H="" S %F="Ungueltiges Datum: "_%EG Q
 . S %H=H
 S %DT=$ZD(%H,"DD.MM.YEAR"),%UZ=$ZD(%H,"24:60:SS")
 Q
