/// <summary>
/// The input that pressed a menu button; Type.none stands for no press (a cancelled one).
/// </summary>
public class MenuControls
{
	public	Type			type;
	public	ControllerType	controllerType;
	
	public	enum Type
	{
		none,
		keyboard,
		mouse
	}
	
	public	enum ControllerType
	{
		none
	}
	
	public MenuControls()
	{
	}
	
	public MenuControls(Type _type, ControllerType _controllerType)
	{
		type			=	_type;
		controllerType	=	_controllerType;
	}
}
