using System;
using Newtonsoft.Json;

namespace ChaosLogic.Util
{
    /// <summary>
    /// A pair; Item1 is the key it was made for (e.g. the picture's url), Item2 the value.
    /// </summary>
    public class zfTuple<T1, T2>
    {
        public zfTuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
    }
}

namespace GalleLix.Util
{
    /// <summary>
    /// JSON as the client stores it: every object carries its type name, so interfaces (the
    /// additional game data, the recorded messages) come back as what they were.
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}

/// <summary>
/// How a dragged card is doing: None (not touched), TriggerDist (touched, not yet moved far
/// enough), Dragging, NoLongClick, Waiting (its drop is being handled).
/// </summary>
public enum DragState
{
    None,
    TriggerDist,
    Dragging,
    NoLongClick,
    Waiting
}

/// <summary>
/// Which way a card must be moved before it starts dragging. Up (the hand's front card, pulled up
/// out of the sideways scrolling hand) is the vertical trigger.
/// </summary>
public enum DragTriggerDir
{
    None,
    Both,
    Horizontal,
    Vertical,
    Up = Vertical
}

/// <summary>
/// What the gift panel is open for: offering a gift, answering an offer, or the upgrade phase.
/// </summary>
public enum GiftPanelMode
{
    Offering,
    Receiving,
    UpgradePhase
}
