/*
 * Keeps one sound file name per application event and plays it through the Windows sndPlaySound
 * call. The SoundEvents values double as indexes into SoundEventList, so the eight array slots
 * must stay in step with the enum's eight members. An event whose file name is empty plays
 * nothing.
 */
using System.Runtime.InteropServices;

namespace NetSoul
{
    public enum SoundEvents
    {
        EventConnect = 0,
        EventDisconnect,
        EventIncomingMessage,
        EventOutgoingMessage,
        EventNewMail,
        EventContactOnline,
        EventContactOffline,
        EventAlarm
    };

    public class SoundHandler
    {
        public SoundEventClass[] SoundEventList;

        [DllImport("winmm.dll", EntryPoint = "sndPlaySound")]
        public static extern bool sndPlaySound(string Name, uint Option);

        public class SoundEventClass
        {
            public string Filename;

            public string EventName;

            public SoundEventClass()
            {
                // Play checks only the length, so Filename must not be null; an empty string means
                // silence.
                Filename = "";
            }
        }

        public SoundHandler()
        {
            // Adding a SoundEvents member needs a larger array, or indexing with the new value
            // throws.
            SoundEventList = new SoundEventClass[8];

            for (int i = 0; i < SoundEventList.Length; i++)
                SoundEventList[i] = new SoundEventClass();

            SoundEventList[(int)SoundEvents.EventConnect].EventName = "Connect";
            SoundEventList[(int)SoundEvents.EventDisconnect].EventName = "Disconnect";
            SoundEventList[(int)SoundEvents.EventIncomingMessage].EventName = "Incoming Message";
            SoundEventList[(int)SoundEvents.EventOutgoingMessage].EventName = "Outgoing Message";
            SoundEventList[(int)SoundEvents.EventNewMail].EventName = "New Mail";
            SoundEventList[(int)SoundEvents.EventContactOnline].EventName = "Contact Coming Online";
            SoundEventList[(int)SoundEvents.EventContactOffline].EventName = "Contact Going Offline";
            SoundEventList[(int)SoundEvents.EventAlarm].EventName = "Alarm";
        }

        public void SetEventSound(SoundEvents Event, string Filename)
        {
            SoundEventList[(int)Event].Filename = Filename;
        }

        public void Play(SoundEvents Event)
        {
            // Flag 0x0001 is SND_ASYNC, so the call returns at once while the sound plays.
            if (SoundEventList[(int)Event].Filename.Length > 0)
                sndPlaySound(SoundEventList[(int)Event].Filename, 0x0001);
        }
    }
}
