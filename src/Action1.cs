/// <summary>
/// A menu action that takes the MenuControls of a press: setting Value hands them to the code that
/// carries the action out. A Value of type none (a cancelled press) carries out nothing.
/// </summary>
public class Action1
{
	System.Action<MenuControls>	action;
	MenuControls				value;
	
	public Action1(System.Action<MenuControls> _action)
	{
		action	=	_action;
	}
	
	public MenuControls Value
	{
		get	{ return value; }
		set
		{
			this.value	=	value;
			if(value.type == MenuControls.Type.none)	return;
			
			if(action != null)	action(value);
			// the press is over once its action is handed on
			mainCameraUse.ActivatedButton	=	false;
		}
	}
}
