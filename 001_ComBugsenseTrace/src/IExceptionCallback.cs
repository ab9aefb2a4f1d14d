using Android.Runtime;

namespace Com.Bugsense.Trace {

	/// <java-name>
	/// com/bugsense/trace/ExceptionCallback
	/// </java-name>
	[global::Android.Runtime.RegisterAttribute ("com/bugsense/trace/ExceptionCallback", DoNotGenerateAcw=true)]
	public interface IExceptionCallback : global::Android.Runtime.IJavaObject {
	}
}
