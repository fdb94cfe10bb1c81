/*
 * Tests KmfDocument: the state of a new document, and how RemoveKey and update_property mark it
 * changed. The Observer class records the ModelUpdate messages that the document sends to its
 * subscribers.
 */
using System;
using System.Collections.Generic;
using Xunit;
using zalrerix.editor;

namespace zalrerix.Tests
{
    public class KmfDocumentTests
    {
        /// <summary>
        /// Keeps every OnNext value in arrival order, so a test can check the exact messages that
        /// were sent.
        /// </summary>
        class Observer : IObserver<ModelUpdate>
        {
            public List<ModelUpdate> Received = new List<ModelUpdate>();
            public void OnNext(ModelUpdate value) { Received.Add(value); }
            public void OnCompleted() { }
            public void OnError(Exception e) { }
        }

        [Fact]
        public void ANewDocumentIsAnUntitledEmptyJP106Map()
        {
            var doc = new KmfDocument();

            Assert.Equal("JP106", doc.Layout.Name);
            Assert.Empty(doc.KeyMap);
            Assert.Equal("無題", doc.DisplayName);
            // get_key gives back an UNCHANGED definition for a location that is not in the map,
            // rather than null.
            var key = doc.get_key("D01");
            Assert.Equal("D01", key.Location);
            Assert.Equal(EKeyType.UNCHANGED, key.Type);
        }

        [Fact]
        public void RemoveKeyRemovesItMarksTheDocumentChangedAndTellsTheObservers()
        {
            var doc = new KmfDocument();
            doc.KeyMap["D01"] = new KeyDefinition { Location = "D01", Type = EKeyType.GRAPH_KEY, Chars = new[] { "a", "b", "c" } };
            var observer = new Observer();
            doc.Subscribe(observer);

            // RemoveKey takes a KeyDisplay and uses the location of the key it wraps.
            doc.RemoveKey(new KeyDisplay(doc.Layout, doc.get_key("D01")));

            Assert.Empty(doc.KeyMap);
            Assert.True(doc.IsDirty);
            // When the document has unsaved changes, DisplayName has a "*" added after the title.
            Assert.Equal("無題*", doc.DisplayName);
            var update = Assert.Single(observer.Received);
            Assert.Equal(EModelUpdateMessage.REMOVE_KEY, update.Msg);
            Assert.Equal("D01", update.Location);
        }

        [Fact]
        public void UpdatePropertyMarksTheDocumentChangedAndGivesBackTheNewValues()
        {
            var doc = new KmfDocument();
            var prop = doc.get_file_property();
            prop.Description = "説明";
            // UseSeparateShift is held as an int here, with 0 meaning shared shift.
            prop.UseSeparateShift = 0;

            doc.update_property(prop);

            Assert.True(doc.IsDirty);
            var now = doc.get_file_property();
            Assert.Equal("説明", now.Description);
            Assert.Equal(0, now.UseSeparateShift);
            // Layout was not changed, and a new document's layout reads as 0.
            Assert.Equal(0, now.Layout);
        }
    }
}
