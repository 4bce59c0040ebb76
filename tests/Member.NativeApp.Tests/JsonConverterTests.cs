/*
 * Checks two Json.NET converters directly. The eligibility converter gets one token through
 * ReadJson. It must match the known values in any letter case and turn anything else into Other,
 * including a bare boolean. The release-of-health-info converter runs both ways through
 * JsonConvert, to show that it packs an object into one dash-joined string and unpacks it again.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using SELREBEX.Foundation.Member.DataContracts.Converters;
using SELREBEX.Foundation.Member.DataContracts.UserModels;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class JsonConverterTests
    {
        [Theory]
        [InlineData("\"TRUE\"", AdditionalEligibilityPropertyValues.True)]
        [InlineData("\"false\"", AdditionalEligibilityPropertyValues.False)]
        [InlineData("\"notavailable\"", AdditionalEligibilityPropertyValues.NotAvailable)]
        [InlineData("\"Completed\"", AdditionalEligibilityPropertyValues.Completed)]
        [InlineData("\"maybe\"", AdditionalEligibilityPropertyValues.Other)]
        [InlineData("true", AdditionalEligibilityPropertyValues.Other)]
        public void Eligibility_values_read_loose_text_and_fall_back_to_Other(string json, AdditionalEligibilityPropertyValues expected)
        {
            var reader = new JsonTextReader(new StringReader(json));
            // Read moves the reader onto the single token, which ReadJson takes as its current
            // value; without it the reader still sits before any token.
            reader.Read();
            Assert.Equal(expected, new AdditionalEligibilityPropertyValuesConverter().ReadJson(reader, typeof(string), null, JsonSerializer.CreateDefault()));
        }

        [Fact]
        public void Release_of_health_info_round_trips_through_one_dashed_string()
        {
            var converter = new ReleaseOfHealthInfoDetailsConverter();
            var details = new ReleaseOfHealthInfoDetails { Type = "A", StartDate = new DateTime(2024, 1, 2) };
            var json = JsonConvert.SerializeObject(details, converter);
            // The string holds the type, then the start date as two-digit month, two-digit day and
            // four-digit year, then an empty end date, joined by dashes; a null EndDate leaves
            // nothing after the last dash.
            Assert.Equal("\"A-01/02/2024-\"", json);

            var back = JsonConvert.DeserializeObject<ReleaseOfHealthInfoDetails>(json, converter);
            Assert.Equal("A", back.Type);
            Assert.Equal(new DateTime(2024, 1, 2), back.StartDate);
            Assert.Null(back.EndDate);
            // Four dash-separated parts do not fit the three-part shape, so the converter returns
            // null, and so does a JSON null.
            Assert.Null(JsonConvert.DeserializeObject<ReleaseOfHealthInfoDetails>("\"A-B-C-D\"", converter));
            Assert.Null(JsonConvert.DeserializeObject<ReleaseOfHealthInfoDetails>("null", converter));
        }
    }
}
