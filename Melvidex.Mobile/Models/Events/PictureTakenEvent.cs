/*
 * Marks that a picture was taken, identified by the fixed EventName "PictureTakenEvent".
 */
namespace Melvidex.Mobile.Models.Events
{
    public class PictureTakenEvent : MelvidexInternalEvent
    {
        public override string EventName => "PictureTakenEvent";
    }
}
