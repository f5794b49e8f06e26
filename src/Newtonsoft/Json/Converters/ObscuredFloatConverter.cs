using CodeStage.AntiCheat.ObscuredTypes;
using System;


namespace Newtonsoft.Json.Converters
{
    public class ObscuredFloatConverter : JsonConverter
    {

        public ObscuredFloatConverter()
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
            if (value is ObscuredFloat)
            {
                float floatValue;
                if (float.TryParse(value.ToString(), out floatValue))
                {
                    writer.WriteValue(floatValue);
                }

            }
            else
            {
                throw new Exception("Unexpected value when converting ObscuredFloat.");
            }
        }

        /// <summary>
        /// Converts a deserialized value to an ObscuredFloat
        /// </summary>
        /// <param name="reader">JsonReader Stream</param>
        /// <param name="objectType">Target object type</param>
        /// <param name="existingValue">Existing object value</param>
        /// <param name="serializer">Calling Json Serializer</param>
        /// <returns>ObscuredFloat object converted from <see cref="float"/></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            float floatValue;
            if (float.TryParse(reader.Value.ToString(), out floatValue))
            {
                ObscuredFloat obscuredFloatValue = floatValue;
                return obscuredFloatValue;
            }
            else
            {
                throw new Exception("Cannot convert ObscuredFloat Value");
            }
        }

        /// <summary>
        /// Is the expected object type an ObscuredFloat
        /// </summary>
        /// <param name="objectType">The object type to be converted</param>
        /// <returns>True if the conversion type is affirmative.</returns>
        public override bool CanConvert(Type objectType)
        {
            if (objectType == typeof(ObscuredFloat))
                return true;
            return false;
        }
    }
}
