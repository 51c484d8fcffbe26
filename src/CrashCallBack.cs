using UnityEngine;

// A car hit something: the car, and what it hit.
public delegate void CrashCallBack(CharacterStatus status, Transform crashTarget);
