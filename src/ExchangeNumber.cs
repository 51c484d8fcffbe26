public static class ExchangeNumber
{
    // One unit per three digits: K = 10^3, M = 10^6, and so on.
    static readonly string[] Units = { "K", "M", "B", "T", "aa", "ab", "ac", "ad" };

    /// <summary>
    /// Shortens a whole number for display with two decimals, e.g. "1234567" gives "1.23M" and
    /// "1000" gives "1.00K". Up to three digits, and text that is not a number, come back as
    /// they are.
    /// </summary>
    public static string GetCoinNum(string num)
    {
        if (string.IsNullOrEmpty(num))
        {
            return num;
        }
        string sign = num[0] == '-' ? "-" : "";
        string digits = num.Substring(sign.Length);
        if (digits.Length <= 3)
        {
            return num;
        }
        for (int i = 0; i < digits.Length; i++)
        {
            if (digits[i] < '0' || digits[i] > '9')
            {
                return num;
            }
        }
        int group = (digits.Length - 1) / 3;
        if (group > Units.Length)
        {
            group = Units.Length;
        }
        int head = digits.Length - group * 3;
        // Digits past the second decimal are cut, not rounded.
        return sign + digits.Substring(0, head) + "." + digits.Substring(head, 2) + Units[group - 1];
    }
}
