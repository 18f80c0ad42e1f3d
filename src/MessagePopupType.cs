// What MessagePopup's OK and Cancel do (its okType): 0 closes, 2 forwards OnOk/OnCancel to the caller,
// 3 sends BackToTitle on Cancel.
public enum MessagePopupType
{
	NONE = 0,
	OPENSHOP = 2,
	NETWORKNOTREACHABLE = 3,
}
