LOGIN ; Stand-in for the server routine LOGIN
 Q
AFTER ; after the login: %SO = location of workstation %AP (piece 1 of ^Z("BDR",%AP)) when ^ESO(%MI,location) exists
 N S K %SO Q:($G(%AP)="")!($G(%MI)="")
 S S=$P($G(^Z("BDR",%AP)),$C(167)) I S'="",$D(^ESO(%MI,S)) S %SO=S
 Q
