/*
 * Maps an error body from JSON: timestamp, status, error, message and path, all kept as strings,
 * plus a list of sub-errors.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    [Serializable]
    public class ErrorResponse                                        
    {
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; } = string.Empty;    
        [JsonProperty("status")]
        public string Status { get; set; } = string.Empty;        
        [JsonProperty("error")]
        public string Error { get; set; } = string.Empty;         
        [JsonProperty("message")]
        public string Message { get; set; } = string.Empty;       
        [JsonProperty("path")]
        public string Path { get; set; } = string.Empty;         
        /// <summary>
        /// Starts as an empty list, so a body without subErrors can be iterated without a null
        /// check.
        /// </summary>
        [JsonProperty("subErrors")]
        public List<SubErrorResponse> _subError { get; set; } = new List<SubErrorResponse>();       
    }
}
