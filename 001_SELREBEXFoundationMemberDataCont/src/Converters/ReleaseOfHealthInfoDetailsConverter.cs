/*
 * A Newtonsoft.Json converter that stores ReleaseOfHealthInfoDetails as one string of type, start
 * date and end date joined by hyphens, and reads that string back. WriteJson formats both dates as
 * MM/dd/yyyy and writes an empty part for a missing date. ReadJson splits on '-' and accepts
 * exactly three parts. A null token, an empty string or any other part count reads as null.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using SELREBEX.Foundation.Member.DataContracts.UserModels;

namespace SELREBEX.Foundation.Member.DataContracts.Converters
{
  public class ReleaseOfHealthInfoDetailsConverter : JsonConverter
  {
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      if (value != null)
      {
        var releaseOfHealthInfoDetails = value as ReleaseOfHealthInfoDetails;

        // The type must contain no hyphen, because ReadJson needs exactly three parts; the slash
        // date format keeps the dates free of hyphens.
        string val = $"{releaseOfHealthInfoDetails.Type}-{ConvertToStrDateTime(releaseOfHealthInfoDetails.StartDate)}-{ConvertToStrDateTime(releaseOfHealthInfoDetails.EndDate)}";

        writer.WriteValue(val);
      }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      if (reader.TokenType == JsonToken.Null)
      {
        return null;
      }

      // A token that is not a string gives null here, so the method returns null.
      string stringValue = reader?.Value as string;

      if (!string.IsNullOrEmpty(stringValue))
      {
        var contactPreference = stringValue.Split('-');

        // A missing date part, as in "A--", still splits into three parts and reads back as a null
        // date.
        if (contactPreference.Length == 3)
        {

          return new ReleaseOfHealthInfoDetails()
          {
            Type = contactPreference[0],
            StartDate = ParseToDateTime(contactPreference[1]),
            EndDate = ParseToDateTime(contactPreference[2])
          };
        }
      }

      return null;
    }

    public override bool CanConvert(Type objectType)
    {
      return (typeof(ReleaseOfHealthInfoDetails).IsAssignableFrom(objectType));
    }

    /// <summary>
    /// Text that cannot be parsed, including an empty part, gives null instead of throwing.
    /// </summary>
    private DateTime? ParseToDateTime(string dateTime)
    {
      // TryParse uses the invariant culture, which reads month first to match MM/dd/yyyy.
      return DateTime.TryParse(dateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (DateTime?)null;
    }

    private string ConvertToStrDateTime(DateTime? dateTime)
    {
      return dateTime?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
    }
  }
}
