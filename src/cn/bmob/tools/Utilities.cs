/*
 * Static, stateless helpers for the SDK: the running assembly's version, a null check that throws
 * BmobException, two API base addresses, an emptiness test, a null fallback and a hyphen-joined
 * endpoint header.
 */
using System;
using System.Reflection;

namespace cn.bmob.tools
{
	internal class Utilities
	{

		public static string Version()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		public static void CheckNotNull(object obj, String throwMesg)
		{
			if (obj == null)
			{
				throw new exception.BmobException(throwMesg);
			}
		}
		public static string getNewBaseURL()
		{
			return "https://api2.bmob.cn/2";
		}

		public static string getBaseURL()
		{
			return "https://api2.bmob.cn/1";
		}

		public static bool Empty(Object obj)
		{
			// Only null or exactly "" count as empty; " " or a non-string is not.
			return obj == null || (obj is string && obj.Equals(""));
		}

		public static T value<T>(T t, T mDefault)
		{
			// For a value type T this test always passes, so mDefault is returned only for null
			// references.
			if (t != null)
			{
				return t;
			}
			return mDefault;
		}

		internal static string EndPointHead(string appkey, string longitude, string latitude, string packageName, string aid, string platform)
		{
			// Null arguments become empty text, so ("k", null, "2") ends as "k--2".
			return appkey + "-" + longitude + "-" + latitude + "-" + packageName + "-" + aid + "-"
				+ platform;
		}
	}
}
