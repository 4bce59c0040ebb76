/*
 * Serializable pair of double coordinates, latitude and longitude.
 */
using System;

namespace SELREBEX.Foundation.Member.DataContracts
{
    [Serializable]
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
