/*
 * Tags log messages with an enum value, filters them against a static setting, and wraps passing
 * messages in a Unity rich-text color tag chosen per value.
 */
using UnityEngine;



public class TBLog : MonoBehaviour
{
	public enum Person
	{
		None,
		Andrew,
		Rob,
		Alejandro,
		Yin,
    Cameron
	}
	/// <summary>
	/// None lets every message through; any other value passes only messages tagged with that same
	/// value.
	/// </summary>
	public static Person filter = Person.None;


	public static string GetColorForName( Person person )
	{
		switch( person )
		{
			case Person.Alejandro:
				return "blue";
			case Person.Rob:
				return "yellow";
			case Person.Andrew:
				return "green";
			case Person.Yin:
				return "purple";
      case Person.Cameron:
        return "white";
			default:
				// None and any value without its own case get black.
				return "black";
		}
	}


	public static void InternalLogIt( object objectToLog, Person person, Object context )
	{
		if( person == filter || filter == Person.None )
		{
			var color = GetColorForName( person );
			// ToString is called on the message, so a null message throws here.
			var richText = "<color=" + color + "> " + objectToLog.ToString() + "</color>";
		}
	}


	public static void Andrew( object message, Object context = null )
	{
		InternalLogIt( message, Person.Andrew, context );
	}


	public static void Rob( object message, Object context = null )
	{
		InternalLogIt( message, Person.Rob, context );
	}


	public static void Yin( object message, Object context = null )
	{
		InternalLogIt( message, Person.Yin, context );
	}


	public static void Alejandro( object message, Object context = null )
	{
		InternalLogIt( message, Person.Alejandro, context );
	}


  public static void Jeff( object message, Object context = null )
  {
    InternalLogIt( message, Person.Cameron, context );
  }
}
