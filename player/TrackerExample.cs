// The analytics event tracker classes of src/UnityEngine/Analytics/Experimental/Tracker are filled by Unity's
// deserializer. This example does the host's part: it sets their serialized fields by name, then shows a
// static parameter value, a dynamic one read through a member path from a live object, and IsValid's answers.
// Run it with: dotnet run --project player -- --tracker-example
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics.Experimental.Tracker;

namespace StandInPlayer {
	public static class TrackerExample {
		// Sets serialized fields (private ones too) the way the deserializer does.
		public static T Fill<T>(T target, params object[] fieldsAndValues) {
			for (int i = 0; i < fieldsAndValues.Length; i += 2) {
				for (Type t = target.GetType(); t != null; t = t.BaseType) {
					FieldInfo f = t.GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
					if (f != null) { f.SetValue(target, fieldsAndValues[i + 1]); break; }
				}
			}
			return target;
		}

		public static void Run() {
			GameObject tracked = new GameObject("tracked");
			tracked.transform.position = new Vector3(2.5f, 1f, 0f);
			ValueProperty level = Fill(new ValueProperty(), "m_ValueType", "System.String", "m_Value", " 12 ");
			AnalyticsEventParam param = Fill(new AnalyticsEventParam(), "m_Name", " level ", "m_Value", level);
			TrackableField x = Fill(new TrackableField(typeof(float)), "m_Target", tracked, "m_Path", "transform.position.x");
			ValueProperty dynamic = Fill(new ValueProperty(), "m_ValueType", "System.Single", "m_PropertyType", ValueProperty.PropertyType.Dynamic, "m_Target", x);
			Console.WriteLine("static parameter '" + param.name + "' = " + param.value + ", valid: " + level.IsValid());
			Console.WriteLine("dynamic transform.position.x = " + dynamic.propertyValue + ", valid: " + dynamic.IsValid());
			tracked.transform.position = new Vector3(-4f, 1f, 0f);
			Console.WriteLine("after the object moves: " + dynamic.propertyValue);
			Fill(level, "m_Value", "");
			Console.WriteLine("empty static string valid: " + level.IsValid());
			Fill(dynamic, "m_PropertyType", ValueProperty.PropertyType.Disabled);
			Console.WriteLine("disabled valid: " + dynamic.IsValid());
		}
	}
}
