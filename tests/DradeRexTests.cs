/*
 * Checks that adding and removing .NET event handlers on _IAASpeechCtrlEvents_EventProvider
 * advises and unadvises sinks on SpeechControlStandIn, using its counters. SinkCount gives the
 * sinks currently advised, Lookups counts connection-point lookups and References the references
 * held. Raise plays callbacks into every advised sink, and the handler lists show which callbacks
 * reached which handler.
 */
using System.Collections.Generic;
using DradeRex;
using DradeRex.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The provider works over the managed stand-in of the speech control, which keeps the advised
    /// sinks and calls them on Raise as the control calls its connection point's sinks.
    /// </summary>
    public class DradeRexTests
    {
        [Fact]
        public void HandlerAddedThroughProviderHearsControlUntilRemoved()
        {
            var control = new SpeechControlStandIn();
            _IAASpeechCtrlEvents_Event events = new _IAASpeechCtrlEvents_EventProvider(control);
            var heard = new List<string>();
            // Each callback is recorded as "id:pos:count", so the assertion can tell the two
            // raised calls apart.
            _IAASpeechCtrlEvents_WordPositionEventHandler word = (id, pos, count) => heard.Add(id + ":" + pos + ":" + count);
            events.WordPosition += word;
            // The first handler triggers the lookup and one advise.
            Assert.Equal(1, control.SinkCount);
            control.Raise(sink => sink.WordPosition(7, 4, 5));
            events.WordPosition -= word;
            // Raised after removal, so the handler must not record "7:10:3".
            control.Raise(sink => sink.WordPosition(7, 10, 3));
            Assert.Equal(new[] { "7:4:5" }, heard);
            // unadvised, and the last removal released the connection point
            Assert.Equal(0, control.SinkCount);
            Assert.Equal(0, control.References);
            events.WordPosition += word;
            // Re-adding after the connection point was released looks it up again, giving two
            // lookups in total.
            Assert.Equal(2, control.Lookups);
            Assert.Equal(1, control.SinkCount);
        }

        [Fact]
        public void RemovingOneOfTwoHandlersKeepsTheOtherAdvised()
        {
            var control = new SpeechControlStandIn();
            _IAASpeechCtrlEvents_Event events = new _IAASpeechCtrlEvents_EventProvider(control);
            var heard = new List<string>();
            _IAASpeechCtrlEvents_TextStartEventHandler start = id => heard.Add("start " + id);
            events.TextStart += start;
            events.TextEnd += id => heard.Add("end " + id);
            // every sink gets every callback, yet each handler hears only its own event
            control.Raise(sink => { sink.TextStart(1); sink.TextEnd(1); });
            events.TextStart -= start;
            control.Raise(sink => { sink.TextStart(2); sink.TextEnd(2); });
            // Removing the TextStart handler leaves the TextEnd handler hearing "end 2".
            Assert.Equal(new[] { "start 1", "end 1", "end 2" }, heard);
            // The other handler's sink stays advised, the connection point has been looked up only
            // once and is still held.
            Assert.Equal(1, control.SinkCount);
            Assert.Equal(1, control.Lookups);
            Assert.Equal(1, control.References);
        }

        [Fact]
        public void DisposeUnadvisesEveryHandlerAndReleasesTheConnectionPoint()
        {
            var control = new SpeechControlStandIn();
            var provider = new _IAASpeechCtrlEvents_EventProvider(control);
            _IAASpeechCtrlEvents_Event events = provider;
            int calls = 0;
            events.AudioOpen += () => calls++;
            events.LastError += code => calls++;
            // Dispose is called without removing either handler, yet both must be unadvised and
            // the connection point released.
            provider.Dispose();
            control.Raise(sink => { sink.AudioOpen(); sink.LastError(5); });
            Assert.Equal(0, calls);
            Assert.Equal(0, control.SinkCount);
            Assert.Equal(0, control.References);
        }
    }
}
