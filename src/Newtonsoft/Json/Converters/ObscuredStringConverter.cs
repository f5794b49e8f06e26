using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Newtonsoft.Json.Converters
{
    public class ObscuredStringConverter : JsonConverter
    {
        public ObscuredStringConverter()
        {
        }

        /// <summary>
        /// Writes an item to the serializer stream
        /// </summary>
        /// <param name="writer">JsonWriter stream</param>
        /// <param name="value">Value being written</param>
        /// <param name="serializer">Calling json serializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ObscuredString)
            {
                writer.WriteValue(value.ToString());
            }
            else
            {
                throw new Exception("Unexpected value when converting ObscuredString.");
            }
        }

        /// <summary>
        /// Converts a deserialize string value to an ObscuredString
        /// </summary>
        /// <param name="reader">JsonReader Stream</param>
        /// <param name="objectType">Target object type</param>
        /// <param name="existingValue">Existing object value</param>
        /// <param name="serializer">Calling Json Serializer</param>
        /// <returns>ObscuredString object converted from <see cref="string"/></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value != null)
            {
                ObscuredString obscuredStringValue = reader.Value.ToString();
                return obscuredStringValue;
            }
            else
            {
                throw new Exception("Unexpected value when read ObscuredString.");
            }
        }

        /// <summary>
        /// Is the expected object type an ObscuredString
        /// </summary>
        /// <param name="objectType">The object type to be converted</param>
        /// <returns>True if the conversion type is affirmative.</returns>
        public override bool CanConvert(Type objectType)
        {
            if (objectType == typeof(ObscuredString))
                return true;
            return false;
        }
    }
}
