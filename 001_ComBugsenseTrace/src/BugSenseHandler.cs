using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;
using Android.Content;

namespace Com.Bugsense.Trace {

	/// <summary>
	/// <para>This is the main class of BugSense API. Developers can use this class for
	/// Sending caught exceptions, leaving leave breadcrumbs, starting sessions and
	/// much more.</para>
	/// </summary>
	/// <java-name>
	/// com/bugsense/trace/BugSenseHandler
	/// </java-name>
	[global::Android.Runtime.RegisterAttribute ("com/bugsense/trace/BugSenseHandler", DoNotGenerateAcw=true)]
	public class BugSenseHandler : global::Java.Lang.Object {
		static IntPtr I_WANT_TO_DEBUG_jfieldId;
		static IntPtr sMinDelay_jfieldId;

		internal static new IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass stores the class reference in java_class_handle through the ref
				// argument, so the lookup is done only on first use.
				return JNIEnv.FindClass ("com/bugsense/trace/BugSenseHandler", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding's type ends. They let the
		/// runtime tell a direct instance from a managed subclass when dispatching virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BugSenseHandler); }
		}

		/// <summary>
		/// This constructor is used when an existing Java object is wrapped. The transfer argument
		/// says whether the wrapper takes over the reference it is given.
		/// </summary>
		protected BugSenseHandler (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <java-name>
		/// &lt;init&gt;
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
		public BugSenseHandler () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java object already exists and this managed instance is
			// only being bound to it, so a second Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			// A subclass must be created through its own registered Java type, not class_ref, so
			// that Java calls to overridden members reach the managed subclass. Creating it from
			// class_ref would give a plain Java BugSenseHandler with no managed overrides behind
			// it.
			if (GetType () != typeof (BugSenseHandler)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"), 
						JniHandleOwnership.TransferLocalRef);
				// Creation is split in two: StartCreateInstance allocates the Java object and this
				// handle is attached, and only then does the Java constructor run. Any callback
				// made during construction can therefore find this managed peer.
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// Method IDs stay valid while the class is loaded, so the ID is looked up once and
			// cached. Two threads racing here both store the same value.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor), 
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static IntPtr id_ctor;

		/// <summary>
		/// <para>Retrieves the registered ExceptionCallback instance.</para>
		/// </summary>
		/// <returns>
		/// <para>The registered ExceptionCallback instance if it has been set. Null otherwise.</para>
		/// </returns>
		/// <java-name>
		/// getCallback
		/// </java-name>
		protected static new global::Com.Bugsense.Trace.IExceptionCallback Callback {
			[global::Android.Runtime.RegisterAttribute ("getCallback", "()Lcom/bugsense/trace/ExceptionCallback;", "GetGetCallbackHandler")]
			get {
				if (id_getCallback == IntPtr.Zero)
					id_getCallback = JNIEnv.GetStaticMethodID (class_ref, "getCallback", "()Lcom/bugsense/trace/ExceptionCallback;");
				// TransferLocalRef hands the returned local reference to the wrapper, which frees
				// it. The getter returns null when no callback has been registered.
				return global::Java.Lang.Object.GetObject<global::Com.Bugsense.Trace.IExceptionCallback> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCallback), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getCallback;

		/// <summary>
		/// <para>Retrieves the current crash extra data hash map</para>
		/// </summary>
		/// <returns>
		/// <para>a Map containing the extra data set</para>
		/// </returns>
		/// <java-name>
		/// getCrashExtraData
		/// </java-name>
		public new static global::System.Collections.Generic.IDictionary<string, string> CrashExtraData {
			[global::Android.Runtime.RegisterAttribute ("getCrashExtraData", "()Ljava/util/HashMap;", "GetGetCrashExtraDataHandler")]
			get {
				if (id_getCrashExtraData == IntPtr.Zero)
					id_getCrashExtraData = JNIEnv.GetStaticMethodID (class_ref, "getCrashExtraData", "()Ljava/util/HashMap;");
				// The Java HashMap is wrapped as a Java-backed dictionary that takes ownership of
				// the returned local reference.
				return JavaDictionary<string, string>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCrashExtraData), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getCrashExtraData;

		/// <summary>
		/// <para>Adds extra crash reporting data.</para>
		/// </summary>
		/// <java-name>
		/// addCrashExtraData
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("addCrashExtraData", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static void AddCrashExtraData (string p0, string p1)
		{
			if (id_addCrashExtraData_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_addCrashExtraData_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "addCrashExtraData", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Each managed string becomes a new JNI local reference. Local references are not
			// freed automatically until control returns to Java, and their table is limited, so
			// each one is deleted after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallStaticVoidMethod (class_ref, id_addCrashExtraData_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1));
			// The deletes come only after the Java call returns. Deleting earlier would hand Java
			// a stale reference.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static IntPtr id_addCrashExtraData_Ljava_lang_String_Ljava_lang_String_;

		/// <summary>
		/// <para>Adds extra crash reporting data.</para>
		/// </summary>
		/// <java-name>
		/// addCrashExtraMap
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("addCrashExtraMap", "(Ljava/util/HashMap;)V", "")]
		public static void AddCrashExtraMap (global::System.Collections.Generic.IDictionary<string, string> p0)
		{
			if (id_addCrashExtraMap_Ljava_util_HashMap_ == IntPtr.Zero)
				id_addCrashExtraMap_Ljava_util_HashMap_ = JNIEnv.GetStaticMethodID (class_ref, "addCrashExtraMap", "(Ljava/util/HashMap;)V");
			IntPtr native_p0 = JavaDictionary<string, string>.ToLocalJniHandle (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_addCrashExtraMap_Ljava_util_HashMap_, new JValue (p0.ToInteroperableCollection<string, string> ()));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_addCrashExtraMap_Ljava_util_HashMap_;

		/// <summary>
		/// <para>Removes all the extra crash data added from previous actions.</para>
		/// </summary>
		/// <java-name>
		/// clearCrashExtraData
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("clearCrashExtraData", "()V", "")]
		public static void ClearCrashExtraData ()
		{
			if (id_clearCrashExtraData == IntPtr.Zero)
				id_clearCrashExtraData = JNIEnv.GetStaticMethodID (class_ref, "clearCrashExtraData", "()V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_clearCrashExtraData);
		}

		static IntPtr id_clearCrashExtraData;

		/// <summary>
		/// <para>The workhorse of non-instant mode. If in non-instant mode this (should) be called when the app 
		/// leaves the foreground state. It can be called similarly to startSession() (and also made 
		/// conditional) for more granular/specific tracking of the client sessions.</para>
		/// </summary>
		/// <java-name>
		/// closeSession
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("closeSession", "(Landroid/content/Context;)V", "")]
		public static void CloseSession (global::Android.Content.Context p0)
		{
			if (id_closeSession_Landroid_content_Context_ == IntPtr.Zero)
				id_closeSession_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "closeSession", "(Landroid/content/Context;)V");
			// A Context is already a Java peer, so JValue passes its existing handle. No local
			// reference is created, so none has to be deleted.
			JNIEnv.CallStaticVoidMethod (class_ref, id_closeSession_Landroid_content_Context_, new JValue (p0));
		}

		static IntPtr id_closeSession_Landroid_content_Context_;

		/// <summary>
		/// <para>Forces the flush of the stored Exceptions</para>
		/// </summary>
		/// <java-name>
		/// flush
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("flush", "(Landroid/content/Context;)V", "")]
		public static void Flush (global::Android.Content.Context p0)
		{
			if (id_flush_Landroid_content_Context_ == IntPtr.Zero)
				id_flush_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "flush", "(Landroid/content/Context;)V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_flush_Landroid_content_Context_, new JValue (p0));
		}

		static IntPtr id_flush_Landroid_content_Context_;

		/// <summary>
		/// <para>You must call this in your initial activity's onCreate() method. 
		/// This is the most basic method of starting a session. (Internally this method calls startSession() and sendStoredReports()).
		/// Example:  protected void onCreate(Bundle savedInstanceState) { super.onCreate(savedInstanceState);
		///                 BugSenseHandler.initAndStartSession(this,"BugSense_API_Key");  }</para>
		/// </summary>
		/// <java-name>
		/// initAndStartSession
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("initAndStartSession", "(Landroid/content/Context;Ljava/lang/String;)V", "")]
		public static void InitAndStartSession (global::Android.Content.Context p0, string p1)
		{
			if (id_initAndStartSession_Landroid_content_Context_Ljava_lang_String_ == IntPtr.Zero)
				id_initAndStartSession_Landroid_content_Context_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "initAndStartSession", "(Landroid/content/Context;Ljava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Only the key string needs a local reference. The Context is passed by its existing
			// handle.
			JNIEnv.CallStaticVoidMethod (class_ref, id_initAndStartSession_Landroid_content_Context_Ljava_lang_String_, new JValue (p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static IntPtr id_initAndStartSession_Landroid_content_Context_Ljava_lang_String_;

		/// <summary>
		/// <para>Sends a breadcrumb with the information you want</para>
		/// </summary>
		/// <java-name>
		/// leaveBreadcrumb
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("leaveBreadcrumb", "(Ljava/lang/String;)V", "")]
		public static void LeaveBreadcrumb (string p0)
		{
			if (id_leaveBreadcrumb_Ljava_lang_String_ == IntPtr.Zero)
				id_leaveBreadcrumb_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "leaveBreadcrumb", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_leaveBreadcrumb_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_leaveBreadcrumb_Ljava_lang_String_;

		/// <summary>
		/// <para>Removes extra crash reporting data that share the same key.</para>
		/// </summary>
		/// <java-name>
		/// removeCrashExtraData
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("removeCrashExtraData", "(Ljava/lang/String;)V", "")]
		public static void RemoveCrashExtraData (string p0)
		{
			if (id_removeCrashExtraData_Ljava_lang_String_ == IntPtr.Zero)
				id_removeCrashExtraData_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "removeCrashExtraData", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_removeCrashExtraData_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_removeCrashExtraData_Ljava_lang_String_;

		/// <summary>
		/// <para>Enables sending Stored Error reports only when connected to a wifi network.
		/// Preventing BugSense from sending data over cell network.</para>
		/// </summary>
		/// <java-name>
		/// sendDataOverWiFiOnly
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("sendDataOverWiFiOnly", "()V", "")]
		public static void SendDataOverWiFiOnly ()
		{
			if (id_sendDataOverWiFiOnly == IntPtr.Zero)
				id_sendDataOverWiFiOnly = JNIEnv.GetStaticMethodID (class_ref, "sendDataOverWiFiOnly", "()V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_sendDataOverWiFiOnly);
		}

		static IntPtr id_sendDataOverWiFiOnly;

		/// <summary>
		/// <para>Factory in ES v1.6.9</para>
		/// </summary>
		/// <java-name>
		/// sendEvent
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("sendEvent", "(Ljava/lang/String;)V", "")]
		public static void SendEvent (string p0)
		{
			if (id_sendEvent_Ljava_lang_String_ == IntPtr.Zero)
				id_sendEvent_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "sendEvent", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_sendEvent_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_sendEvent_Ljava_lang_String_;

		/// <summary>
		/// <para>This method is used explicitly in cases where the user wants to report a caught exception.
		/// Example: try{     /* Your code here */ }catch(Exception exception){     
		///              BugSenseHandler.sendException(exception);  }</para>
		/// </summary>
		/// <java-name>
		/// sendException
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("sendException", "(Ljava/lang/Exception;)V", "")]
		public static void SendException (global::Java.Lang.Exception p0)
		{
			if (id_sendException_Ljava_lang_Exception_ == IntPtr.Zero)
				id_sendException_Ljava_lang_Exception_ = JNIEnv.GetStaticMethodID (class_ref, "sendException", "(Ljava/lang/Exception;)V");
			// The exception must be a Java exception. A managed exception has to be wrapped as a
			// Java.Lang.Exception before it is passed in.
			JNIEnv.CallStaticVoidMethod (class_ref, id_sendException_Ljava_lang_Exception_, new JValue (p0));
		}

		static IntPtr id_sendException_Ljava_lang_Exception_;

		/// <summary>
		/// <para>This is a special Exception Sender. It takes the input of a map which is added to the EXTRA section in bugsense(like breadcrumbs))</para>
		/// </summary>
		/// <java-name>
		/// sendExceptionMap
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("sendExceptionMap", "(Ljava/util/HashMap;Ljava/lang/Exception;)V", "")]
		public static void SendExceptionMap (global::System.Collections.Generic.IDictionary<string, string> p0, global::Java.Lang.Exception p1)
		{
			if (id_sendExceptionMap_Ljava_util_HashMap_Ljava_lang_Exception_ == IntPtr.Zero)
				id_sendExceptionMap_Ljava_util_HashMap_Ljava_lang_Exception_ = JNIEnv.GetStaticMethodID (class_ref, "sendExceptionMap", "(Ljava/util/HashMap;Ljava/lang/Exception;)V");
			IntPtr native_p0 = JavaDictionary<string, string>.ToLocalJniHandle (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_sendExceptionMap_Ljava_util_HashMap_Ljava_lang_Exception_, new JValue (p0.ToInteroperableCollection<string, string> ()), new JValue (p1));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_sendExceptionMap_Ljava_util_HashMap_Ljava_lang_Exception_;

		/// <summary>
		/// <para>This is a special Exception Sender. It allows developers to set a custom "Summary" String that will appear in the crash listing in the BugSense website.
		/// For example, you might want to grab an error message from an API and put that as the summary so you can filter on those messages in the online crash listing.
		/// This function allows you to set a custom message instead of using the exception message.</para>
		/// </summary>
		/// <java-name>
		/// sendExceptionMessage
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("sendExceptionMessage", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Exception;)V", "")]
		public static void SendExceptionMessage (string p0, string p1, global::Java.Lang.Exception p2)
		{
			if (id_sendExceptionMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Exception_ == IntPtr.Zero)
				id_sendExceptionMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Exception_ = JNIEnv.GetStaticMethodID (class_ref, "sendExceptionMessage", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Exception;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Both strings are converted before the call and freed after it. The exception is
			// passed by its own handle.
			JNIEnv.CallStaticVoidMethod (class_ref, id_sendExceptionMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Exception_, new JValue (native_p0), new JValue (native_p1), new JValue (p2));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static IntPtr id_sendExceptionMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_Exception_;

		/// <summary>
		/// <para>Sets an ExceptionCallback instance that will be called when an ExceptionData message is about to be submitted to the server.</para>
		/// </summary>
		/// <java-name>
		/// setExceptionCallback
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("setExceptionCallback", "(Lcom/bugsense/trace/ExceptionCallback;)V", "")]
		public static void SetExceptionCallback (global::Com.Bugsense.Trace.IExceptionCallback p0)
		{
			if (id_setExceptionCallback_Lcom_bugsense_trace_ExceptionCallback_ == IntPtr.Zero)
				id_setExceptionCallback_Lcom_bugsense_trace_ExceptionCallback_ = JNIEnv.GetStaticMethodID (class_ref, "setExceptionCallback", "(Lcom/bugsense/trace/ExceptionCallback;)V");
			// The callback object is passed by its handle. Java keeps the reference for later
			// submissions, so the managed peer must stay usable for as long as it is registered.
			JNIEnv.CallStaticVoidMethod (class_ref, id_setExceptionCallback_Lcom_bugsense_trace_ExceptionCallback_, new JValue (p0));
		}

		static IntPtr id_setExceptionCallback_Lcom_bugsense_trace_ExceptionCallback_;

		/// <summary>
		/// <para>Sets localized message and button labels to display as Toast when submitting reports.</para>
		/// </summary>
		/// <java-name>
		/// setLocalizedNotification
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("setLocalizedNotification", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static void SetLocalizedNotification (string p0, string p1, string p2)
		{
			if (id_setLocalizedNotification_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_setLocalizedNotification_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setLocalizedNotification", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			// All three strings stay alive across the call and are freed in the order they were
			// created.
			JNIEnv.CallStaticVoidMethod (class_ref, id_setLocalizedNotification_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
		}

		static IntPtr id_setLocalizedNotification_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;

		/// <summary>
		/// <para>Activates and deactivate the verbose logging within the android log</para>
		/// </summary>
		/// <java-name>
		/// setLogging
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("setLogging", "(Z)V", "")]
		public static void SetLogging (bool p0)
		{
			if (id_setLogging_Z == IntPtr.Zero)
				id_setLogging_Z = JNIEnv.GetStaticMethodID (class_ref, "setLogging", "(Z)V");
			// The setLogging overloads differ only by JNI signature, and each keeps its own method
			// ID. Using one overload's ID with another's arguments would call the wrong Java
			// method.
			JNIEnv.CallStaticVoidMethod (class_ref, id_setLogging_Z, new JValue (p0));
		}

		static IntPtr id_setLogging_Z;

		/// <summary>
		/// <para>Set the activity log level</para>
		/// </summary>
		/// <java-name>
		/// setLogging
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("setLogging", "(I)V", "")]
		public static void SetLogging (int p0)
		{
			if (id_setLogging_I == IntPtr.Zero)
				id_setLogging_I = JNIEnv.GetStaticMethodID (class_ref, "setLogging", "(I)V");
			// The int level goes to Java unchanged and is not range-checked here.
			JNIEnv.CallStaticVoidMethod (class_ref, id_setLogging_I, new JValue (p0));
		}

		static IntPtr id_setLogging_I;

		/// <summary>
		/// <para>Set the activity log level, and filter by package</para>
		/// </summary>
		/// <java-name>
		/// setLogging
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("setLogging", "(ILjava/lang/String;)V", "")]
		public static void SetLogging (int p0, string p1)
		{
			if (id_setLogging_ILjava_lang_String_ == IntPtr.Zero)
				id_setLogging_ILjava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setLogging", "(ILjava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JNIEnv.CallStaticVoidMethod (class_ref, id_setLogging_ILjava_lang_String_, new JValue (p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static IntPtr id_setLogging_ILjava_lang_String_;

		/// <summary>
		/// <para>Set the activity log level, and filter by tag</para>
		/// </summary>
		/// <java-name>
		/// setLogging
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("setLogging", "(Ljava/lang/String;)V", "")]
		public static void SetLogging (string p0)
		{
			if (id_setLogging_Ljava_lang_String_ == IntPtr.Zero)
				id_setLogging_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setLogging", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_setLogging_Ljava_lang_String_, new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static IntPtr id_setLogging_Ljava_lang_String_;

		/// <summary>
		/// <para>This is the most basic method of starting a session.</para>
		/// </summary>
		/// <java-name>
		/// startSession
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("startSession", "(Landroid/content/Context;)V", "")]
		public static void StartSession (global::Android.Content.Context p0)
		{
			if (id_startSession_Landroid_content_Context_ == IntPtr.Zero)
				id_startSession_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "startSession", "(Landroid/content/Context;)V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_startSession_Landroid_content_Context_, new JValue (p0));
		}

		static IntPtr id_startSession_Landroid_content_Context_;

		/// <summary>
		/// <para>Enables BugSense to use a proxy when it sends Error Reports to the BugSense server</para>
		/// </summary>
		/// <java-name>
		/// useProxy
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("useProxy", "(Z)V", "")]
		public static void UseProxy (bool p0)
		{
			if (id_useProxy_Z == IntPtr.Zero)
				id_useProxy_Z = JNIEnv.GetStaticMethodID (class_ref, "useProxy", "(Z)V");
			JNIEnv.CallStaticVoidMethod (class_ref, id_useProxy_Z, new JValue (p0));
		}

		static IntPtr id_useProxy_Z;

		/// <summary>
		/// Each get or set reads or writes the Java static field directly, with nothing cached on
		/// the managed side. Only the field ID is cached.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("I_WANT_TO_DEBUG")]
		public static bool IWantToDebug {
			get {
				if (I_WANT_TO_DEBUG_jfieldId == IntPtr.Zero)
					I_WANT_TO_DEBUG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "I_WANT_TO_DEBUG", "Z");
				return JNIEnv.GetStaticBooleanField (class_ref, I_WANT_TO_DEBUG_jfieldId);
			}
			set {
				if (I_WANT_TO_DEBUG_jfieldId == IntPtr.Zero)
					I_WANT_TO_DEBUG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "I_WANT_TO_DEBUG", "Z");
				JNIEnv.SetStaticField (class_ref, I_WANT_TO_DEBUG_jfieldId, value);
			}
		}

		/// <summary>
		/// This is a Java static int field reached only by subclasses. Values written here replace
		/// the Java-side value for the whole process.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("sMinDelay")]
		protected static int SMinDelay {
			get {
				if (sMinDelay_jfieldId == IntPtr.Zero)
					sMinDelay_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sMinDelay", "I");
				return JNIEnv.GetStaticIntField (class_ref, sMinDelay_jfieldId);
			}
			set {
				if (sMinDelay_jfieldId == IntPtr.Zero)
					sMinDelay_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "sMinDelay", "I");
				JNIEnv.SetStaticField (class_ref, sMinDelay_jfieldId, value);
			}
		}


		/// <java-name>
		/// com/bugsense/trace/BugSenseHandler$Processor
		/// </java-name>
		[global::Android.Runtime.RegisterAttribute ("com/bugsense/trace/BugSenseHandler$Processor", DoNotGenerateAcw=true)]
		internal class IProcessorInvoker : global::Java.Lang.Object, BugSenseHandler.IProcessor {

			/// <summary>
			/// The interface class is looked up once, when the type is first used, and is only used
			/// to check that a handle implements Processor.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/bugsense/trace/BugSenseHandler$Processor");

			/// <summary>
			/// This is the runtime class of the wrapped Java object, often a class that implements
			/// Processor. Method IDs are resolved against it, so it is kept per instance and not
			/// shared statically.
			/// </summary>
			IntPtr class_ref;

			public static new BugSenseHandler.IProcessor GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<BugSenseHandler.IProcessor> (handle, transfer);
			}

			/// <summary>
			/// Validate runs inside the base constructor call, so a handle of the wrong Java type
			/// throws before the wrapper takes ownership of it.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
								JNIEnv.GetClassNameFromInstance (handle), "com.bugsense.trace.BugSenseHandler.Processor"));
				return handle;
			}

			/// <summary>
			/// The global class reference created in the constructor is owned here. Zeroing it
			/// after deletion keeps a repeated Dispose from deleting the same reference twice.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IProcessorInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, which stops being valid once the
				// current JNI call returns. The invoker lives longer than that, so the local
				// reference is promoted to a global one and the local one is freed straight away.
				IntPtr local_ref  = JNIEnv.GetObjectClass (Handle);
				class_ref         = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (BugSenseHandler.IProcessorInvoker); }
			}

			/// <summary>
			/// The delegate is created once and kept in a static field. This keeps the garbage
			/// collector from reclaiming it while Java still holds the native entry point made from
			/// it.
			/// </summary>
			static Delegate cb_beginSubmit;
			static Delegate GetBeginSubmitHandler ()
			{
				if (cb_beginSubmit == null)
					cb_beginSubmit = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_BeginSubmit);
				return cb_beginSubmit;
			}

			/// <summary>
			/// Java calls this when a managed class implements IProcessor. The handle belongs to
			/// the Java caller, hence DoNotTransfer, and the call is forwarded to the managed
			/// implementation.
			/// </summary>
			static bool n_BeginSubmit (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Bugsense.Trace.BugSenseHandler.IProcessor __this = global::Java.Lang.Object.GetObject<global::Com.Bugsense.Trace.BugSenseHandler.IProcessor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.BeginSubmit ();
			}

			/// <summary>
			/// This ID is cached per instance rather than statically because it is looked up on the
			/// per-instance class_ref.
			/// </summary>
			IntPtr id_beginSubmit;
			public bool BeginSubmit ()
			{
				if (id_beginSubmit == IntPtr.Zero)
					id_beginSubmit = JNIEnv.GetMethodID (class_ref, "beginSubmit", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_beginSubmit);
			}

			static Delegate cb_handlerInstalled;
			static Delegate GetHandlerInstalledHandler ()
			{
				if (cb_handlerInstalled == null)
					cb_handlerInstalled = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_HandlerInstalled);
				return cb_handlerInstalled;
			}

			static void n_HandlerInstalled (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Bugsense.Trace.BugSenseHandler.IProcessor __this = global::Java.Lang.Object.GetObject<global::Com.Bugsense.Trace.BugSenseHandler.IProcessor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.HandlerInstalled ();
			}

			IntPtr id_handlerInstalled;
			public void HandlerInstalled ()
			{
				if (id_handlerInstalled == IntPtr.Zero)
					id_handlerInstalled = JNIEnv.GetMethodID (class_ref, "handlerInstalled", "()V");
				JNIEnv.CallVoidMethod  (Handle, id_handlerInstalled);
			}

			static Delegate cb_submitDone;
			static Delegate GetSubmitDoneHandler ()
			{
				if (cb_submitDone == null)
					cb_submitDone = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SubmitDone);
				return cb_submitDone;
			}

			static void n_SubmitDone (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Bugsense.Trace.BugSenseHandler.IProcessor __this = global::Java.Lang.Object.GetObject<global::Com.Bugsense.Trace.BugSenseHandler.IProcessor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.SubmitDone ();
			}

			IntPtr id_submitDone;
			public void SubmitDone ()
			{
				if (id_submitDone == IntPtr.Zero)
					id_submitDone = JNIEnv.GetMethodID (class_ref, "submitDone", "()V");
				JNIEnv.CallVoidMethod  (Handle, id_submitDone);
			}

		}
		/// <summary>
		/// This ties the Java Processor interface to IProcessorInvoker, which is used to wrap Java
		/// objects that implement it when they arrive in managed code.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("com/bugsense/trace/BugSenseHandler$Processor", "", "Com.Bugsense.Trace.BugSenseHandler/IProcessorInvoker")]
		public interface IProcessor : global::Android.Runtime.IJavaObject {

			/// <summary>
			/// The third argument names the static getter that supplies the native callback when a
			/// managed type implements this method.
			/// </summary>
			[global::Android.Runtime.RegisterAttribute ("beginSubmit", "()Z", "GetBeginSubmitHandler:Com.Bugsense.Trace.BugSenseHandler/IProcessorInvoker, BugSenseBindingLib")]
			bool BeginSubmit ();

			[global::Android.Runtime.RegisterAttribute ("handlerInstalled", "()V", "GetHandlerInstalledHandler:Com.Bugsense.Trace.BugSenseHandler/IProcessorInvoker, BugSenseBindingLib")]
			void HandlerInstalled ();

			[global::Android.Runtime.RegisterAttribute ("submitDone", "()V", "GetSubmitDoneHandler:Com.Bugsense.Trace.BugSenseHandler/IProcessorInvoker, BugSenseBindingLib")]
			void SubmitDone ();

		}
	}
}
