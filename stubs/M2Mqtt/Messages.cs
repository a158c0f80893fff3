// Stand-in for the M2Mqtt library's message types (uPLibrary.Networking.M2Mqtt.Messages); not the
// real library. Only the QoS constant and the event-args classes its callers use.
using System;

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public class MqttMsgBase
    {
        public const byte QOS_LEVEL_EXACTLY_ONCE = 0x02;
    }

    /// <summary>A message that arrived on a subscribed topic.</summary>
    public class MqttMsgPublishEventArgs : EventArgs
    {
        public string Topic { get; }
        public byte[] Message { get; }

        public MqttMsgPublishEventArgs(string topic, byte[] message)
        {
            Topic = topic;
            Message = message;
        }
    }

    /// <summary>A publish of ours that finished its QoS hand-shake.</summary>
    public class MqttMsgPublishedEventArgs : EventArgs
    {
    }

    /// <summary>The broker's SUBACK.</summary>
    public class MqttMsgSubscribedEventArgs : EventArgs
    {
    }

    public class MqttMsgUnsubscribedEventArgs : EventArgs
    {
    }
}
