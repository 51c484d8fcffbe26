// Distance the car moved.
public delegate void DisTanceChange(float distance);
