WQMD ; Stand-in for the server routine WQMD, written from the client's calls: state of a dialog from its mask ^QM(%DN,0,...)
 Q
INIT ; dialog state of mask %DN: %FUNK(key)="J"_DEL_"N" (enabled, not checked) per F/X key of ^QM(%DN,0,"FKT",key), %FS(n) / %FSTB(n) per edit of mode 1 / 2
 N K,N K %FUNK,%FS,%FSTB,%SCRB Q:$G(%DN)=""
 S K="" F  S K=$O(^QM(%DN,0,"FKT",K)) Q:K=""  S:K?1(1"F",1"X")1.2N %FUNK(K)="J"_$C(127)_"N"
 S N="" F  S N=$O(^QM(%DN,0,"MODU",N)) Q:N=""  S K=+^(N) S:K=1 %FS(N)="" S:K=2 %FSTB(N)=""
 Q
