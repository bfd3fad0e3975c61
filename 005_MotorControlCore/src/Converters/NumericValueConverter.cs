/*
 * Parses text as a decimal and parses it again after formatting, so "3.14159" with "F2" yields
 * "3.14" and 3.14. Text that cannot be parsed returns false with both outputs null.
 */
namespace MotorControl.Core.Converters
{
  public static  class NumericValueConverter
  {
    public static bool TryConvert(this string text, string format, out decimal? dRes, out string sRes)
    {
      if (decimal.TryParse(text, out decimal d))
      {
        sRes = d.ToString(format);

        dRes = decimal.Parse(sRes);

        return true;
      }

      dRes = null;
      sRes = null;

      return default;
    }
  }
}
