/*
 * Fixed list of two price types, each pairing a display name with a numeric code, 0 or 1.
 */
using System.Collections.Generic;

namespace BUS_TICKETS
{
    public class TypePriceClass
    {
        private static readonly List<TypePriceClass> mList = new List<TypePriceClass>
            { 
                new TypePriceClass("Свободна", 0),
                new TypePriceClass("Фиксирана", 1) 
            };

        public TypePriceClass(string aName, int aValue)
        {
            Name = aName;
            Value = aValue;
        }

        public string Name { get; set; }
        public int Value { get; set; }

        /// <summary>
        /// Returns the shared static list itself, so a caller that adds or removes items changes it
        /// for every other user.
        /// </summary>
        public static List<TypePriceClass> ListTypePrice
        {
            get { return mList; }
        }


    }
}
