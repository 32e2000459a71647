// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): events are written to the log.
using System.Text;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public string Name { get; private set; }
		public string Value { get; private set; }

		public Parameter(string parameterName, string parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}
	}

	public static class FirebaseAnalytics
	{
		/// <summary>
		/// Only logs the event; the real SDK sends it to Analytics.
		/// </summary>
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			StringBuilder line = new StringBuilder("FIREBASE EVENT " + name);
			if(parameters != null)
			{
				foreach(Parameter parameter in parameters)	line.Append(" " + parameter.Name + "=" + parameter.Value);
			}
			UnityEngine.Debug.Log(line.ToString());
		}
	}
}
