/*
 * Encrypts text with the Windows data protection API and returns it as Base64, and Unprotect
 * reverses that. Unprotect needs the same entropy and scope that Protect used. With CurrentUser,
 * only the same user account can decrypt the result.
 */
using System.Security.Cryptography;
using System.Text;

namespace evdaro.Extensions;

public static class ProtectionExtensions
{
    public static string Protect( this string clearText, string? optionalEntropy = null, DataProtectionScope scope = DataProtectionScope.CurrentUser )
    {
        var data = Encoding.UTF8.GetBytes(clearText);
        // Null and empty entropy both become null, so either one undoes output made with the
        // other.
        byte[]? entropy = string.IsNullOrEmpty(optionalEntropy) ? null : Encoding.UTF8.GetBytes(optionalEntropy);

        var encrypted = ProtectedData.Protect(data, entropy, scope);
        var str = Convert.ToBase64String(encrypted);

        return str;
    }

    public static string Unprotect( this string encryptedText, string? optionalEntropy = null, DataProtectionScope scope = DataProtectionScope.CurrentUser )
    {
        var data = Convert.FromBase64String(encryptedText);
        byte[]? entropy = string.IsNullOrEmpty(optionalEntropy) ? null : Encoding.UTF8.GetBytes(optionalEntropy);

        var unencrypted = ProtectedData.Unprotect(data, entropy, scope);
        var str = Encoding.UTF8.GetString(unencrypted);

        return str;
    }
}
