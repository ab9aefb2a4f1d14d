/*
 * Exposes a Java crash-reporting class to C# by forwarding each call through JNI. The Java class
 * handle and each method ID are looked up on first use and cached in static fields. The static
 * methods turn C# strings, arrays and dictionaries into JNI references, call the Java method,
 * convert any result back, and then release the local references they made. SendSavedCrashes needs
 * a live Java object, which comes from the Instance property or from a constructor.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Bugsense.Trace.Models
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']"
	[global::Android.Runtime.Register("com/bugsense/trace/models/CrashMechanism", DoNotGenerateAcw=true)]
	public sealed class CrashMechanism : global::Java.Lang.Object
	{
		///<java-name>HANDLEDEXCEPTION</java-name>
		[global::Android.Runtime.Register ("HANDLEDEXCEPTION")]
		public const int Handledexception = 0;
		///<java-name>CRASH</java-name>
		[global::Android.Runtime.Register ("CRASH")]
		public const int Crash = 1;
		///<java-name>fixfilename</java-name>
		[global::Android.Runtime.Register ("fixfilename")]
		public const string Fixfilename = "fixnotification";

		/// <summary>
		/// Cache that JNIEnv.FindClass fills on the first class_ref read, so later reads skip the
		/// class lookup.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/bugsense/trace/models/CrashMechanism", ref java_class_handle);
			}
		}

		/// <summary>
		/// Reports the Java class that the Java.Lang.Object base class uses for this wrapper.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass, telling the base class which C# type matches that
		/// Java class.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (CrashMechanism); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer decides whether this wrapper takes
		/// over the given reference or leaves it with the caller.
		/// </summary>
		internal CrashMechanism (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Constructor method ID, filled on first use by the public constructor.
		/// </summary>
		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public CrashMechanism () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object is bound to this wrapper, so
			// creating another would duplicate it.
			if (Handle != IntPtr.Zero)
				return;

			// For a C# subclass, the instance is built from the subclass's own Java type with its
			// no-argument constructor, not from CrashMechanism's.
			if (GetType () != typeof (CrashMechanism)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]),
						JniHandleOwnership.TransferLocalRef);
				// Instance creation has two steps: the object is allocated, SetHandle binds it to
				// this wrapper, and then the constructor runs.
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}

			// Looks up `<init>` once and reuses it for later constructions.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}

		/// <summary>
		/// Cached static method ID for getInstance, filled on the first read of Instance.
		/// </summary>
		static IntPtr id_getInstance;
		public static CrashMechanism Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']/method[@name='getInstance' and count(parameter)=0]"
			[Register ("getInstance", "()Lcom/bugsense/trace/models/CrashMechanism;", "GetGetInstanceHandler")]
			get {
				// Each Java lookup in this class follows the same pattern: the method ID is
				// fetched only while its cache still holds IntPtr.Zero.
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/bugsense/trace/models/CrashMechanism;");
				// The local reference returned by getInstance is handed to the wrapper with
				// TransferLocalRef, so the caller has no JNI reference left to release.
				return global::Java.Lang.Object.GetObject<CrashMechanism> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cache key named after the full Java signature, which keeps this ID apart from those of
		/// the other methods.
		/// </summary>
		static IntPtr id_createJSONFromCrash_Ljava_lang_String_IIIarrayLjava_lang_String_Ljava_lang_String_Ljava_util_Map_Ljava_util_Map_IJLjava_util_Map_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']/method[@name='createJSONFromCrash']"
		[Register ("createJSONFromCrash", "(Ljava/lang/String;III[Ljava/lang/String;Ljava/lang/String;Ljava/util/Map;Ljava/util/Map;IJLjava/util/Map;)Ljava/lang/String;", "")]
		public static string CreateJSONFromCrash (string p0, int p1, int p2, int p3, string[] p4, string p5, IDictionary<string, string> p6, IDictionary<string, string> p7, int p8, long p9, IDictionary<string, string> p10)
		{
			if (id_createJSONFromCrash_Ljava_lang_String_IIIarrayLjava_lang_String_Ljava_lang_String_Ljava_util_Map_Ljava_util_Map_IJLjava_util_Map_ == IntPtr.Zero)
				id_createJSONFromCrash_Ljava_lang_String_IIIarrayLjava_lang_String_Ljava_lang_String_Ljava_util_Map_Ljava_util_Map_IJLjava_util_Map_ = JNIEnv.GetStaticMethodID (class_ref, "createJSONFromCrash", "(Ljava/lang/String;III[Ljava/lang/String;Ljava/lang/String;Ljava/util/Map;Ljava/util/Map;IJLjava/util/Map;)Ljava/lang/String;");
			// Each string and array argument becomes a JNI local reference that must be deleted
			// after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p4 = JNIEnv.NewArray (p4);
			IntPtr native_p5 = JNIEnv.NewString (p5);
			IntPtr native_p6 = JavaDictionary<string, string>.ToLocalJniHandle (p6);
			IntPtr native_p7 = JavaDictionary<string, string>.ToLocalJniHandle (p7);
			IntPtr native_p10 = JavaDictionary<string, string>.ToLocalJniHandle (p10);
			// Slots follow the Java signature order exactly: String, three ints, String array,
			// String, two Maps, int, long, Map. A shifted slot would send values of the wrong type
			// to Java.
			JValue[] __args = new JValue [11];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			__args [4] = new JValue (native_p4);
			__args [5] = new JValue (native_p5);
			// The map arguments are passed as Java-compatible collections built from the C#
			// dictionaries.
			__args [6] = new JValue ((IJavaObject) JavaObjectExtensions.ToInteroperableCollection<string, string> (p6));
			__args [7] = new JValue ((IJavaObject) JavaObjectExtensions.ToInteroperableCollection<string, string> (p7));
			__args [8] = new JValue (p8);
			__args [9] = new JValue (p9);
			__args [10] = new JValue ((IJavaObject) JavaObjectExtensions.ToInteroperableCollection<string, string> (p10));
			// Converts the returned Java string to C# and frees its local reference through
			// TransferLocalRef.
			string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod (class_ref, id_createJSONFromCrash_Ljava_lang_String_IIIarrayLjava_lang_String_Ljava_lang_String_Ljava_util_Map_Ljava_util_Map_IJLjava_util_Map_, __args), JniHandleOwnership.TransferLocalRef);
			// Local references are released after the call so that repeated calls do not fill the
			// JNI local reference table.
			JNIEnv.DeleteLocalRef (native_p0);
			// After the call, any changes Java made to the array are copied back into p4. Both the
			// copy and the release happen only when an array was supplied.
			if (p4 != null) {
				JNIEnv.CopyArray (native_p4, p4);
				JNIEnv.DeleteLocalRef (native_p4);
			}
			JNIEnv.DeleteLocalRef (native_p5);
			JNIEnv.DeleteLocalRef (native_p6);
			JNIEnv.DeleteLocalRef (native_p7);
			JNIEnv.DeleteLocalRef (native_p10);
			return __ret;
		}

		/// <summary>
		/// Cached static method ID for saveCrash(String, int).
		/// </summary>
		static IntPtr id_saveCrash_Ljava_lang_String_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']/method[@name='saveCrash']"
		[Register ("saveCrash", "(Ljava/lang/String;I)V", "")]
		public static void SaveCrash (string p0, int p1)
		{
			// Lazy lookup, so the method ID is resolved only when SaveCrash is first called.
			if (id_saveCrash_Ljava_lang_String_I == IntPtr.Zero)
				id_saveCrash_Ljava_lang_String_I = JNIEnv.GetStaticMethodID (class_ref, "saveCrash", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue[] __args = new JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// The string reference is freed only after the call returns, because Java reads it
			// during the call.
			JNIEnv.CallStaticVoidMethod (class_ref, id_saveCrash_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached static method ID for saveFixNotification(String).
		/// </summary>
		static IntPtr id_saveFixNotification_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']/method[@name='saveFixNotification']"
		[Register ("saveFixNotification", "(Ljava/lang/String;)V", "")]
		public static void SaveFixNotification (string p0)
		{
			if (id_saveFixNotification_Ljava_lang_String_ == IntPtr.Zero)
				id_saveFixNotification_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "saveFixNotification", "(Ljava/lang/String;)V");
			// Same marshalling as SaveCrash, but with a single string argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue[] __args = new JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallStaticVoidMethod (class_ref, id_saveFixNotification_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Instance method ID, fetched with GetMethodID rather than GetStaticMethodID.
		/// </summary>
		static IntPtr id_sendSavedCrashes;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']/method[@name='sendSavedCrashes']"
		[Register ("sendSavedCrashes", "()V", "")]
		public void SendSavedCrashes ()
		{
			if (id_sendSavedCrashes == IntPtr.Zero)
				id_sendSavedCrashes = JNIEnv.GetMethodID (class_ref, "sendSavedCrashes", "()V");
			// Calls through this wrapper's Handle, so the wrapper must be bound to a Java object,
			// for example one obtained from Instance.
			JNIEnv.CallVoidMethod (Handle, id_sendSavedCrashes);
		}

		/// <summary>
		/// Cached static method ID for transmitCrashASync(String, int).
		/// </summary>
		static IntPtr id_transmitCrashASync_Ljava_lang_String_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']/method[@name='transmitCrashASync']"
		[Register ("transmitCrashASync", "(Ljava/lang/String;I)V", "")]
		public static void TransmitCrashASync (string p0, int p1)
		{
			if (id_transmitCrashASync_Ljava_lang_String_I == IntPtr.Zero)
				id_transmitCrashASync_Ljava_lang_String_I = JNIEnv.GetStaticMethodID (class_ref, "transmitCrashASync", "(Ljava/lang/String;I)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue[] __args = new JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// Returns as soon as the Java void method returns; nothing comes back to report the
			// outcome.
			JNIEnv.CallStaticVoidMethod (class_ref, id_transmitCrashASync_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached static method ID for transmitCrashSync, whose Java signature ends in Z, a
		/// boolean.
		/// </summary>
		static IntPtr id_transmitCrashSync_Ljava_lang_String_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.bugsense.trace.models']/class[@name='CrashMechanism']/method[@name='transmitCrashSync']"
		[Register ("transmitCrashSync", "(Ljava/lang/String;I)Z", "")]
		public static bool TransmitCrashSync (string p0, int p1)
		{
			if (id_transmitCrashSync_Ljava_lang_String_I == IntPtr.Zero)
				id_transmitCrashSync_Ljava_lang_String_I = JNIEnv.GetStaticMethodID (class_ref, "transmitCrashSync", "(Ljava/lang/String;I)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue[] __args = new JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// The Java boolean result is kept so the string reference can be deleted before it is
			// returned.
			bool __ret = JNIEnv.CallStaticBooleanMethod (class_ref, id_transmitCrashSync_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}
	}
}
