/*
 * Models a token with its type, value, and issue and expiry times.
 */
using System;

namespace Member.NativeApp.Models.RestModels
{
    public class AuthToken
    {
        public string TokenType { get; set; }
        public string TokenValue { get; set; }
        /// <summary>
        /// Joins type and value with one space, e.g. "Bearer" and "abc" give "Bearer abc".
        /// </summary>
        public string TokenHeaderVelue { get { return TokenType + " " + TokenValue; } }
        public virtual DateTime ExpiresAt { get; set; }
        public virtual DateTime IssuedAt { get; set; }
    }
}
