// Column 1 of the dialog event table: when a dialog comes (at a mid-boss: value1 the stage, value2 the mid-boss index).
public enum DialogEventType
{
	MidBoss = 0,
}
