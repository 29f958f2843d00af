/*
 * Checks a comma- or semicolon-separated list of names against the AllowedNames that the source's
 * ILicenseLists service supplies, and fails the rule with Invalid when none of them matches. The
 * source must offer that service. An empty list, or AllowedNames being null, defers to the base
 * check instead of failing. A match also hands the decision to PackageBase.GetCacheStatus, so this
 * rule returns either Invalid or whatever the base check returns.
 */
using System;

/// <summary>
///     Rule that is satisfied when one of its values is in the allowed names
/// </summary>
internal class AllowedValuesRule : PackageBase
{
    private string _roles;
    private string _defaultValue;
    /// <summary>
    ///     Name of this elements
    /// </summary>
    public override string Name { get { return StringDecoder.mdm(StringTable.mds(38882), 61927); } }
    /// <summary>
    ///     Raw list of values
    /// </summary>
    public string AllowedValues
    {
        get
        {
            // Each getter calls __neac246d156cce3167223053c with the rule name and a second table
            // string before returning its field; setters store the value without that call.
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(38801), 60386) });
            return _roles;
        }
        set
        {
            _roles = value;
        }
    }
    public string DefaultValue
    {
        get
        {
            __neac246d156cce3167223053c(new object[] { Name, StringDecoder.mdm(StringTable.mds(39111), 58201) });
            return _defaultValue;
        }
        set
        {
            _defaultValue = value;
        }
    }
    /// <summary>
    ///     Checks whether one of the values has been satisfied or not
    /// </summary>
    /// <param name="from"></param>
    /// <param name="type"></param>
    /// <param name="exportParameter"></param>
    /// <returns></returns>
    public override ActivationState GetCacheStatus(ILicenseSource from, Type type, object exportParameter)
    {
        if (from == null)
        {
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39136), 62832));
        }
        var lists = (ILicenseLists)from.GetService(typeof(ILicenseLists));
        if (lists == null)
        {
            throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(38995), 63460));
        }
        var roles = lists.AllowedNames;
        // The raw list is read from the field, not through AllowedValues, so the getter's call is
        // not made during the check.
        var rawValue = _roles;
        if (string.IsNullOrEmpty(rawValue) || roles == null)
        {
            return base.GetCacheStatus(from, type, exportParameter);
        }
        // Entries are trimmed before comparison: "Admin; Sales" gives "Admin" and "Sales", and
        // with AllowedNames {"sales"} the second entry matches ignoring case, so the loop stops at
        // i = 1.
        var subRules = rawValue.Split(new[] { ',', ';' });
        var found = false;
        var i = 0;
        while (i < subRules.Length)
        {
            string roleToCheck = subRules[i];
            if (roleToCheck != null)
            {
                roleToCheck = roleToCheck.Trim();
                foreach (var role in roles)
                {
                    if (string.Equals(role, roleToCheck, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            i++;
        }
        // i reaches subRules.Length only when the loop ran out without a match, because a match
        // breaks out before i++ runs.
        if (i == subRules.Length)
        {
            return ActivationState.Invalid;
        }
        return base.GetCacheStatus(from, type, exportParameter);
    }
}
