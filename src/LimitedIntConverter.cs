/*
 * Offers only 4, 12 and 17 as the standard choices in a property grid's drop-down for an int
 * property, such as MySettings.maturityRating.
 */
using System.ComponentModel;

namespace WinFormsApp1
{
    public class LimitedIntConverter : Int32Converter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new int[] { 4, 12, 17 }); // Only these values are allowed
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
