/*
 * Declares the data shapes for frame-synchronised rooms. Send parameters carry arbitrary frame
 * data. A received frame holds its id, items, extra data, room, time and replay flag, and each
 * frame item records a player, data and timestamp. Room forwards each received event to the
 * callback assigned to onReceiveFrame.
 */
using AOT;
using JSBridge;
using UnityEngine;

namespace FrameSync
{
    // 可能的事件(需要统一cs的代码，里面也要用类似的类)
    public class FrameEvent
    {
    }

    public class SendFramePara
    {
        // 帧数据，你自己定义
        public object data;
    }

    // Bridge说明: Js请求CSharp的接口要用可序列化的参数，不要自行定义的类
    // 因为泛型不能跨Bridge传，所以自行定义FrameCallback
    internal class RecvFrameBst
    {
        public Frame frame;
    }

    public class Frame
    {
        private int frameId;
        private object[] items;
        private object ext;
        private int roomId;
        private float time;
        private bool isReplay;
    }

    internal class FrameItem
    {
        private int playerId;
        private object data;
        private float timestamp;
    }


    public class RoomInfo
    {
    }

    // 房间
    public class Room
    {
        /// <summary>
        /// Invoked without a null check in OnReceiveFrame, so a callback must be assigned before
        /// any frame arrives or a NullReferenceException is thrown.
        /// </summary>
        public FrameCallback onReceiveFrame;

        public void StartFrameSync()
        {
        }
        public void StopFrameSync()
        {
        }
        public void SendFrame(SendFramePara sendFramePara)
        {
        }

        // C#的公有方法，JS调用请包一层。
        public void OnReceiveFrame(FrameEvent e)
        {
            // 广播到对应的每一个方法
            onReceiveFrame(e);
        }
    }
}
