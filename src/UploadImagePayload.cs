/*
 * Carries the JSON body of the first upload request; System.Text.Json serializes its public
 * properties under their lowercase names as written. Equals and GetHashCode defer to object, so
 * two payloads are equal only when they are the same instance.
 */
using Newtonsoft.Json;
using System;

namespace WinFormsApp1
{
    public class UploadImagePayload
    {
        public string fileName { get; set; }
        public string fileType { get; set; }
        public string handle { get; set; }
        public string authkey { get; set; }
        public int visibility { get; set; }
        public int maturityRating { get; set; }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
