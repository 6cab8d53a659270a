/*
 * Wraps a state value of type T under a string key so it can be written to JSON and read back;
 * Create parses with a RecipientConverter.
 */
using System;
using Newtonsoft.Json;
using Melvidex.Mobile.Services.Converter;

namespace Melvidex.Mobile.Models.User
{
    public class PageSaveState<T>
    {
        /// <summary>
        /// Returns null for null input and also when parsing throws, so callers get null instead of
        /// an exception for unreadable text.
        /// </summary>
        public static PageSaveState<T> Create(string serializedPageSaveState)
        {
            try
            {
                return serializedPageSaveState == null ? null :
                    JsonConvert.DeserializeObject<PageSaveState<T>>(serializedPageSaveState, new RecipientConverter());
            }
            catch (Exception)
            {
            }
            return null;
        }
        public PageSaveState()
        {
        }
        public PageSaveState(string key, T state)
        {
            Key = key;
            State = state;
        }
        public string Key { get; set; }
        public T State { get; set; }

        /// <summary>
        /// JsonIgnore keeps this property out of its own JSON output.
        /// </summary>
        [JsonIgnore]
        public string SerializedPageSaveState => JsonConvert.SerializeObject(this);

    }

}
