// An opponent was created or collected.
public delegate void EnemyCDEvent();
