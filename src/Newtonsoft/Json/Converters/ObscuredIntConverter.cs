using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Newtonsoft.Json.Converters
{
    public class ObscuredIntConverter : JsonConverter
    {

        public ObscuredIntConverter()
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
            if (value is ObscuredInt)
            {
                int intValue;
                if (int.TryParse(value.ToString(), out intValue))
                {
                    writer.WriteValue(intValue);
                }

            }
            else
            {
                throw new Exception("Unexpected value when converting ObscuredInt.");
            }
        }

        /// <summary>
        /// Converts a deserialized value to an ObscuredInt
        /// </summary>
        /// <param name="reader">JsonReader Stream</param>
        /// <param name="objectType">Target object type</param>
        /// <param name="existingValue">Existing object value</param>
        /// <param name="serializer">Calling Json Serializer</param>
        /// <returns>ObscuredInt object converted from <see cref="int"/></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            int intValue;
            if (int.TryParse(reader.Value.ToString(), out intValue))
            {
                ObscuredInt obscuredIntValue = intValue;
                return obscuredIntValue;
            }
            else
            {
                throw new Exception("Cannot convert ObscuredInt Value");
            }
        }

        /// <summary>
        /// Is the expected object type an ObscuredInt
        /// </summary>
        /// <param name="objectType">The object type to be converted</param>
        /// <returns>True if the conversion type is affirmative.</returns>
        public override bool CanConvert(Type objectType)
        {
            if (objectType == typeof(ObscuredInt))
                return true;
            return false;
        }
    }
}
