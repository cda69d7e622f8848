/*
 * Holds one cached entry as a key, its value and a type label.
 */
using System;

namespace PrivaLix.viewmodel
{
    public class viewmodelCache
    {
        public String Cache_Key { get; set; }
        public String Cache_Value { get; set; }
        public String Cache_Type { get; set; }
    }
}
