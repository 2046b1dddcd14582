using UnityEngine;

/// <summary>
/// Shows the game's system messages, such as "GameOver".
/// </summary>
public class SystemMessages : MonoBehaviour
{
	public	static	SystemMessages	systemMessages;
	
	public	TextMesh	messageText;
	public	string		lastMessage;
	
	void Awake()
	{
		systemMessages	=	this;
	}
	
	public void Message(string message)
	{
		lastMessage	=	message;
		if(messageText != null)
			messageText.text	=	message;
		Debug.Log("SystemMessage: " + message);
	}
}
