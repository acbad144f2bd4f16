/*
 * Fills the tracker's value and field classes by private field name through TrackerExample.Fill
 * and checks how they report and validate values. Static names and values come back trimmed. A
 * dynamic value reads its target object's path each time it is accessed.
 */
using StandInPlayer;
using UnityEngine;
using UnityEngine.Analytics.Experimental.Tracker;
using Xunit;

namespace Game.Tests {
	// The analytics tracker classes, filled as Unity's deserializer fills them.
	public class TrackerTests {
		[Fact]
		public void StaticValuesAreTrimmedAndDynamicValuesFollowTheLiveObject() {
			Session.Start();
			// Both the name and the value carry spaces, and the assertions show both are trimmed.
			ValueProperty level = TrackerExample.Fill(new ValueProperty(), "m_Value", " 12 ");
			AnalyticsEventParam p = TrackerExample.Fill(new AnalyticsEventParam(), "m_Name", " level ", "m_Value", level);
			Assert.Equal("level", p.name);
			Assert.Equal("12", p.value);
			GameObject go = new GameObject("tracked");
			go.transform.position = new Vector3(2.5f, 0, 0);
			TrackableField x = TrackerExample.Fill(new TrackableField(), "m_Target", go, "m_Path", "transform.position.x");
			ValueProperty dynamic = TrackerExample.Fill(new ValueProperty(), "m_PropertyType", ValueProperty.PropertyType.Dynamic, "m_Target", x);
			Assert.Equal("2.5", dynamic.propertyValue);
			// Moving the object changes the dynamic value with no refill, so the path is read
			// again on each access.
			go.transform.position = new Vector3(-4, 0, 0);
			Assert.Equal("-4", dynamic.propertyValue);
		}

		[Fact]
		public void ValidityDependsOnTheKindOfValue() {
			Session.Start();
			ValueProperty empty = TrackerExample.Fill(new ValueProperty(), "m_ValueType", "System.String", "m_Value", "");
			Assert.False(empty.IsValid());
			// The same value that is invalid for System.String becomes valid once the declared
			// type is Int32.
			TrackerExample.Fill(empty, "m_ValueType", "System.Int32");
			Assert.True(empty.IsValid());
			TrackableField nothing = TrackerExample.Fill(new TrackableField(), "m_Target", new GameObject("g"), "m_Path", "");
			ValueProperty dynamic = TrackerExample.Fill(new ValueProperty(), "m_PropertyType", ValueProperty.PropertyType.Dynamic, "m_Target", nothing);
			// A dynamic property whose field has an empty path is invalid, and switching it to
			// Disabled still leaves it invalid.
			Assert.False(dynamic.IsValid());
			TrackerExample.Fill(dynamic, "m_PropertyType", ValueProperty.PropertyType.Disabled);
			Assert.False(dynamic.IsValid());
		}
	}
}
