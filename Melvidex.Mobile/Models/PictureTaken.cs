/*
 * Pairs a captured picture's raw bytes with the conversation Guid it belongs to.
 */
namespace Melvidex.Mobile.Models
{
    using System;

    public class PictureTakenResult
    {
        public byte[] Picture { get; set; }

        public Guid ConversationId { get; set; }
    }
}
