using UnityEngine;

// Delegates for the events and callbacks used across the game.
public delegate void ED_Void();
public delegate void ED_1Param<T>(T param);
public delegate void ED_2Param<T1, T2>(T1 param1, T2 param2);
public delegate void ED_Void_Go_I(GameObject go, int i);
public delegate void Handler();
