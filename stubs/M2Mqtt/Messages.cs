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
        public byte QosLevel { get; }
        public bool Retain { get; }

        public MqttMsgPublishEventArgs(string topic, byte[] message, byte qosLevel, bool retain)
        {
            Topic = topic;
            Message = message;
            QosLevel = qosLevel;
            Retain = retain;
        }
    }

    /// <summary>A publish of ours that finished its QoS hand-shake.</summary>
    public class MqttMsgPublishedEventArgs : EventArgs
    {
        public ushort MessageId { get; }
        public bool IsPublished { get; }

        public MqttMsgPublishedEventArgs(ushort messageId, bool isPublished)
        {
            MessageId = messageId;
            IsPublished = isPublished;
        }
    }

    /// <summary>The broker's SUBACK: the granted QoS per topic (0x80 = refused).</summary>
    public class MqttMsgSubscribedEventArgs : EventArgs
    {
        public ushort MessageId { get; }
        public byte[] GrantedQoSLevels { get; }

        public MqttMsgSubscribedEventArgs(ushort messageId, byte[] granted)
        {
            MessageId = messageId;
            GrantedQoSLevels = granted;
        }
    }

    public class MqttMsgUnsubscribedEventArgs : EventArgs
    {
        public ushort MessageId { get; }

        public MqttMsgUnsubscribedEventArgs(ushort messageId)
        {
            MessageId = messageId;
        }
    }
}
