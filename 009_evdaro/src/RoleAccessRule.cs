/*
 * Decides whether a request passes user, role and authentication checks before deferring to the
 * base rule's result. GetCacheStatus fetches an InfoProviderBase service from the given window. It
 * then matches the current user name and role name against comma- or semicolon-separated lists and
 * returns FailedExpectations on the first list that has no match. A null or empty list skips its
 * check. Property getters trace each read, while the check reads the fields directly and so does
 * no tracing.
 */
using System;

/// <summary>
/// Checks the current user and role against the configured lists and
/// optionally rejects an authenticated context when authentication is not
/// required, before handing over to the base rule.
/// </summary>
internal class RoleAccessRule : PackageBase
{
    private string? users_;
    private string? roles_;
    private bool? requireAuthentication_;

    public override string Name
    {
        get { return ("TSRequestPubKeyAuthStrategy"); }
    }

    public string? Users
    {
        get
        {
            TraceAccess(new object[] { Name, nameof(Users) });
            return users_;
        }
        set { users_ = value; }
    }

    public string? Roles
    {
        get
        {
            TraceAccess(new object[] { Name, nameof(Roles) });
            return roles_;
        }
        set { roles_ = value; }
    }

    public bool? RequireAuthentication
    {
        get
        {
            TraceAccess(new object[] { Name, nameof(RequireAuthentication) });
            return requireAuthentication_;
        }
        set { requireAuthentication_ = value; }
    }


    public override ActivationState GetCacheStatus(ILicenseSource window, Type messageType, object state)
    {
        if (window == null)
        {
            throw new ArgumentNullException("window");
        }

        InfoProviderBase info = (InfoProviderBase)window.GetService(typeof(InfoProviderBase));
        if (info == null)
        {
            throw new InvalidOperationException("Configuration Error: The pipeline is missing a parser for TSRequests");
        }

        // Verify the current user
        String? buffer = users_;
        if (string.IsNullOrEmpty(buffer) == false)
        {
            // Entries are trimmed and compared ignoring case, so "a; B" accepts the user name "b".
            // Splitting a non-empty string yields at least one entry, so bytes[0] always exists.
            string[] bytes = buffer.Split([',', ';']);
            String? msg = info.GetUserName(window);
            int i = 0;
            while (true)
            {
                if (string.Equals(bytes[i].Trim(), msg, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }

                i++;
                if (i >= bytes.Length)
                {
                    break;
                }
            }

            // The loop leaves i below the length only on a match, so i equal to the length means
            // no entry matched.
            if (i == bytes.Length)
            {
                return (ActivationState.FailedExpectations);
            }
        }

        // Verify the current role
        buffer = roles_;
        if (string.IsNullOrEmpty(buffer) == false)
        {
            string[] bytes = buffer.Split([',', ';']);
            String? msg = info.RoleName;
            int i = 0;
            while (true)
            {
                if (string.Equals(bytes[i].Trim(), msg, StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }

                i++;
                if (i >= bytes.Length)
                {
                    break;
                }
            }

            if (i == bytes.Length)
            {
                return (ActivationState.FailedExpectations);
            }
        }

        // Verify the authentication requirement
        if (requireAuthentication_ != null)
        {
            // Only an explicit false is enforced: an authenticated context then throws rather than
            // returning a failure state, and null or true adds no check.
            if ((requireAuthentication_ == false))
            {
                if ((info.IsAuthenticated == true))
                {
                    throw new InvalidOperationException("Expected the negoToken to be signed by the server");
                }
            }
        }

        // Reached only when every configured check passed.
        return base.GetCacheStatus(window, messageType, state);
    }
}
