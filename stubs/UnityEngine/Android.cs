// Stand-in for Unity's Java bridge and the phone's activity, not the real native side: the
// activity prints each call it gets with its arguments and answers nothing by itself (the
// native side's answers are the host's send lines). With no activity set, off a phone, getting
// it throws, as it does off Android.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className) { }
		public void Call(string methodName, params object[] args) =>
			Console.WriteLine(("android " + methodName + " " + string.Join(" ", args)).TrimEnd());
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>The phone's activity; null off a phone.</summary>
		public static AndroidJavaObject currentActivity;
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) => currentActivity != null
			? (T)(object)currentActivity
			: throw new InvalidOperationException("no activity: not on a phone");
	}
}
