// Stand-in for Mono.Android's Android.Runtime: handles, attributes, JavaCast and ResourceIdManager (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2, DoNotRegister = 16 }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
	}

	public static class Extensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			return (TResult)instance;
		}
	}

	public struct JValue
	{
		public JValue(bool value) { }
	}

	/// <summary>There is no JNI here; these exist for the linker hints and throw when called.</summary>
	public static class JNIEnv
	{
		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] parms) { throw new NotSupportedException(); }
		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { throw new NotSupportedException(); }
	}

	/// <summary>
	/// As Xamarin does: copies the app's Resource field values (the app is the loaded assembly that embeds
	/// AndroidManifest.xml) into each library's Resource class fields of the same nested class and name.
	/// </summary>
	public static class ResourceIdManager
	{
		static bool busy;
		static readonly HashSet<Assembly> done = new HashSet<Assembly>();

		public static void UpdateIdValues()
		{
			lock (Android.Content.Res.ResourceTable.Sync)
			{
				if (busy) return;
				busy = true;
				try
				{
					var app = Android.Content.Res.ResourceTable.App;
					var appRes = app == null ? null : Android.Content.Res.ResourceTable.ResourceClass(app);
					if (appRes == null) return;
					foreach (var lib in Android.Content.Res.ResourceTable.Libraries())
					{
						var libRes = Android.Content.Res.ResourceTable.ResourceClass(lib);
						if (lib == app || libRes == null || !done.Add(lib)) continue;
						foreach (var nested in libRes.GetNestedTypes())
						{
							var target = appRes.GetNestedType(nested.Name);
							if (target == null) continue;
							foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
							{
								var af = target.GetField(f.Name, BindingFlags.Public | BindingFlags.Static);
								if (af != null && af.FieldType == f.FieldType && !f.IsLiteral && !f.IsInitOnly)
									f.SetValue(null, af.GetValue(null));
							}
						}
					}
				}
				finally { busy = false; }
			}
		}
	}
}
