/*
 * Checks three stores of named values through their round trips. JsonVarStorage saves values that
 * a later instance with the same name reads back, and it supports removing keys and clearing.
 * Consts reads typed values from a content XML file. XmlVarStorage either reads a content file or
 * keeps its own writable values under a path. Storage names are built from fresh GUIDs, so each
 * run starts with no saved keys.
 */
using System;
using GlobalEngine.VarStorageUtils;
using Microsoft.Xna.Framework;
using Xunit;

namespace FourWords.Tests.Engine
{
    public class VarStorageTests
    {
        [Fact]
        public void JsonVarStorageKeepsValuesAcrossInstancesAndStartsEmpty()
        {
            // A GUID suffix gives this test a store no other run has written to, so the first
            // Exists must be false.
            var name = "Json_" + Guid.NewGuid().ToString("N");
            var first = new JsonVarStorage(name);
            Assert.False(first.Exists("HintsRemaining"));

            first.Save("HintsRemaining", 7);
            first.Save("SoundFx", false);
            // The test expects keys to match regardless of case, so this overwrites the 7 and
            // HintsRemaining reads back 5.
            first.Save("hintsremaining", 5);

            // A second instance on the same name sees every earlier Save, so each Save must be
            // persisted before it returns.
            var second = new JsonVarStorage(name);
            Assert.Equal(5, second.Get<int>("HintsRemaining"));
            Assert.False(second.Get<bool>("SoundFx"));

            second.Remove("SoundFx");
            // A fresh instance is used here, so the removal must reach the stored data and not
            // just the in-memory copy.
            Assert.False(new JsonVarStorage(name).Exists("SoundFx"));
            second.Clear();
            Assert.False(new JsonVarStorage(name).Exists("HintsRemaining"));
        }

        [Fact]
        public void ConstsReadEveryTypeTagAndThrowOnUnknownKey()
        {
            Consts.SetSource("Content/TestData/Vars.xml");

            Assert.Equal(3, Consts.Get<int>("Count"));
            Assert.Equal(6.5f, Consts.Get<float>("margin"));
            Assert.Equal(0.25, Consts.Get<double>("Ratio"));
            Assert.Equal("No internet", Consts.Get<string>("Msg"));
            Assert.Equal(new Vector2(0.5f, 0.8f), Consts.Get<Vector2>("Size"));
            Assert.Equal(TimeSpan.FromMilliseconds(1500), Consts.Get<TimeSpan>("Delay"));
            Assert.Equal(DayOfWeek.Tuesday, Consts.Get<DayOfWeek>("Day"));
            Assert.Equal(new Color(0, 166, 81), Consts.Get<Color>("Green"));
            Assert.Equal(new Color(1, 2, 3, 4), Consts.Get<Color>("Shade"));
            Assert.True(Consts.Get<bool>("On"));
            Assert.Equal(new Guid("0f8fad5b-d9cb-469f-a165-70867728950e"), Consts.Get<Guid>("Id"));

            // An unknown key throws a plain Exception whose message is exactly "Invalid Key", not
            // a KeyNotFoundException.
            Assert.Equal("Invalid Key", Assert.Throws<Exception>(() => Consts.Get<int>("Missing")).Message);
            // Count is stored as an int, and asking for it as a float throws instead of
            // converting.
            Assert.Throws<InvalidCastException>(() => Consts.Get<float>("Count"));
        }

        [Fact]
        public void XmlVarStorageReadsContentAndKeepsIsolatedValues()
        {
            // With false the path names a content file that is only read.
            var content = new XmlVarStorage("Content/TestData/Vars.xml", false);
            Assert.Equal(3, content.Get<int>("Count"));

            var path = "XmlVars/" + Guid.NewGuid().ToString("N");
            // With true the path names writable saved data that starts empty, and every instance
            // on the same path shares it.
            var first = new XmlVarStorage(path, true);
            Assert.False(first.Exists("Margin"));
            first.Save("Margin", 2.5f);
            first.Save("Color", Color.Red);

            var second = new XmlVarStorage(path, true);
            Assert.Equal(2.5f, second.Get<float>("Margin"));
            Assert.Equal(Color.Red, second.Get<Color>("Color"));
        }
    }
}
