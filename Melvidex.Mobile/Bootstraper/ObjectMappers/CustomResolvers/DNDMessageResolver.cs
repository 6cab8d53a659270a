/*
 * Turns a conversation event's message template and its JSON payload into a ConversationEvent
 * holding display text, a do-not-disturb flag and a user id. Both methods accept capitalized or
 * camel-cased keys. When an end date is present, every #~...~# placeholder is replaced with that
 * date as MM/dd/yyyy hh:mm tt, followed by the current user's time zone if one is set. Resolve
 * reads the top level of the payload; ResolveAddedParticpantEvent reads a nested participant
 * object. The current user comes from the Xamarin.Forms dependency container on each call.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Melvidex.Mobile.Contracts;
using Melvidex.Mobile.Models.Messages;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Melvidex.Mobile.Bootstraper.ObjectMappers.CustomResolvers
{
    public class DNDMessageResolver
    {
        #region Public Methods



        /// <summary>
        /// When the template is blank, eventData is never parsed and the result is empty text, DND
        /// false and a random user id. Otherwise eventData must hold a JSON object.
        /// </summary>
        public static ConversationEvent Resolve( string sourceMember, string eventData )
        {
            var currentUser = Xamarin.Forms.DependencyService.Get<Melvidex.Mobile.Contracts.IContainer>().Resolve<Melvidex.Mobile.Contracts.ICurrentUser>();
            ConversationEvent resultData = new ConversationEvent();

            string resultMessageContent = string.Empty;
            bool dnd = false;
            // Stays random only when no user id key exists; when a key is present but unparseable,
            // TryParse writes Guid.Empty.
            Guid userId = Guid.NewGuid();

            if (!string.IsNullOrWhiteSpace(sourceMember))
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                // Keeps dates as raw strings so that the end date is parsed below with
                // RoundtripKind.
                settings.DateParseHandling = DateParseHandling.None;
                JObject data = JsonConvert.DeserializeObject<JObject>(eventData, settings);
                if(data.GetValue("DND") != null)
                {
                    bool.TryParse(data.GetValue("DND").ToString(), out dnd);
                }
                // Checked independently of the block above, so lowercase dnd wins when both keys
                // exist. A present but non-boolean value resets dnd to false, because TryParse
                // writes false on failure.
                if (data.GetValue("dnd") != null)
                {
                    bool.TryParse(data.GetValue("dnd").ToString(), out dnd);
                }
                // Here the keys are exclusive: userId is read first, and UserId only when userId
                // is absent.
                if(data.GetValue("userId") != null)
                {
                    Guid.TryParse(data.GetValue("userId").ToString(), out userId);
                } else if(data.GetValue("UserId") != null)
                {
                    Guid.TryParse(data.GetValue("UserId").ToString(), out userId);
                }
                // An empty DNDEndDate counts as absent and falls through to dndEndDate.
                if (data.GetValue("DNDEndDate") != null && !string.IsNullOrEmpty(data.GetValue("DNDEndDate").ToString()))
                {
                    // Text that is not a date throws FormatException here. The time is not
                    // converted to the user's zone, so the appended zone is only a label.
                    DateTime resultDNDEndDateTime = DateTime.Parse(data.GetValue("DNDEndDate").ToString(), null, DateTimeStyles.RoundtripKind);
                    
                    if (!string.IsNullOrEmpty(currentUser.CurrentTimeZone))
                    {
                        // The format ends in a space for the zone name, so a 14:30 end time shows
                        // as "02:30 PM" followed by the zone.
                        resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt ") + currentUser.CurrentTimeZone);
                    }
                    else
                    {
                        resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt"));
                    }
                } else if (data.GetValue("dndEndDate") != null && !string.IsNullOrEmpty(data.GetValue("dndEndDate").ToString()))
                {
                    DateTime resultDNDEndDateTime = DateTime.Parse(data.GetValue("dndEndDate").ToString(), null, DateTimeStyles.RoundtripKind);

                    if (!string.IsNullOrEmpty(currentUser.CurrentTimeZone))
                    {
                        resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt ") + currentUser.CurrentTimeZone);
                    }
                    else
                    {
                        resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt"));
                    }
                } else
                {
                    // Without a usable end date, the template is kept as it is, placeholders
                    // included.
                    resultMessageContent = sourceMember;
                }
            }


            resultData.MessageContent = resultMessageContent;
            resultData.DND = dnd;
            resultData.UserId = userId;

            return resultData;
        }

        /// <summary>
        /// Same output as Resolve, but read from a ParticipantUser or participantUser value. If
        /// neither key exists, the content stays empty even for a non-blank template.
        /// </summary>
        public static ConversationEvent ResolveAddedParticpantEvent(string sourceMember, string eventData)
        {
            var currentUser = Xamarin.Forms.DependencyService.Get<Melvidex.Mobile.Contracts.IContainer>().Resolve<Melvidex.Mobile.Contracts.ICurrentUser>();
            ConversationEvent resultData = new ConversationEvent();

            string resultMessageContent = string.Empty;
            bool dnd = false;
            Guid userId = Guid.NewGuid();

            if (!string.IsNullOrWhiteSpace(sourceMember))
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.DateParseHandling = DateParseHandling.None;
                JObject data = JsonConvert.DeserializeObject<JObject>(eventData, settings);
                if (data.GetValue("ParticipantUser") != null || data.GetValue("participantUser") != null)
                {
                    JObject participant;

                    if(data.GetValue("ParticipantUser") != null)
                    {
                        // ToString gives an object's JSON or a string's raw contents, so either a
                        // nested object or a string holding JSON is parsed again here.
                        participant = JsonConvert.DeserializeObject<JObject>(data.GetValue("ParticipantUser").ToString(), settings);
                    }
                    else
                    {
                        participant = JsonConvert.DeserializeObject<JObject>(data.GetValue("participantUser").ToString(), settings);
                    }

                    // Unlike Resolve, the DND keys are exclusive here, and DND is preferred over
                    // dnd.
                    if (participant.GetValue("DND") != null)
                    {
                        bool.TryParse(participant.GetValue("DND").ToString(), out dnd);
                    }
                    else if (participant.GetValue("dnd") != null)
                    {
                        bool.TryParse(participant.GetValue("dnd").ToString(), out dnd);
                    }
                    if (participant.GetValue("userId") != null)
                    {
                        Guid.TryParse(participant.GetValue("userId").ToString(), out userId);
                    }
                    else if (participant.GetValue("UserId") != null)
                    {
                        Guid.TryParse(participant.GetValue("UserId").ToString(), out userId);
                    }
                    if (participant.GetValue("DNDEndDate") != null && !string.IsNullOrEmpty(participant.GetValue("DNDEndDate").ToString()))
                    {
                        DateTime resultDNDEndDateTime = DateTime.Parse(participant.GetValue("DNDEndDate").ToString(), null, DateTimeStyles.RoundtripKind);

                        if (!string.IsNullOrEmpty(currentUser.CurrentTimeZone))
                        {
                            resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt ") + currentUser.CurrentTimeZone);
                        }
                        else
                        {
                            resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt"));
                        }
                    }
                    else if (participant.GetValue("dndEndDate") != null && !string.IsNullOrEmpty(participant.GetValue("dndEndDate").ToString()))
                    {
                        DateTime resultDNDEndDateTime = DateTime.Parse(participant.GetValue("dndEndDate").ToString(), null, DateTimeStyles.RoundtripKind);

                        if (!string.IsNullOrEmpty(currentUser.CurrentTimeZone))
                        {
                            resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt ") + currentUser.CurrentTimeZone);
                        }
                        else
                        {
                            resultMessageContent = Regex.Replace(sourceMember, "#~[^{}]+~#", resultDNDEndDateTime.ToString("MM/dd/yyyy hh:mm tt"));
                        }
                    }
                    else
                    {
                        resultMessageContent = sourceMember;
                    }
                }

                
            }

            resultData.MessageContent = resultMessageContent;
            resultData.DND = dnd;
            resultData.UserId = userId;

            return resultData;
        }
        #endregion
    }
}
