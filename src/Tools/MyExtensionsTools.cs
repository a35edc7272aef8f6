namespace MyExtensionsTools
{
    public static class ExtenNum
    {
        /// <summary>0 when the text is not a number.</summary>
        public static int ToMyInteger(this string parValue)
        {
            int intValue;
            return int.TryParse(parValue, out intValue) ? intValue : 0;
        }

        /// <summary>Thousands separators; text that is not a number, such as "", stays as it is.</summary>
        public static string ToMyNumberFormat(this string parValue)
        {
            decimal decValue;
            return decimal.TryParse(parValue, out decValue) ? decValue.ToString("#,0.##") : parValue;
        }
    }

    public static class ExtenBoolean
    {
        public static bool ToMyBoolean(this string parValue)
        {
            bool blnValue;
            return bool.TryParse(parValue, out blnValue) && blnValue;
        }
    }
}
