/*
 * Wraps a license document, read from a file or passed as text, and checks it with a shared
 * resolver. It turns the outcome into a LicensingStates value and, when resolving fails, a
 * StateText. Load and FromContent both build the object through the private constructor, which
 * sets up the static key and resolver once, and then call Init. Init resolves the text into a
 * License4 and picks the state. Every other member reads that stored license to give dates,
 * remaining time, features, fields and restrictions as values or display strings, returning null,
 * false or a placeholder when no license was resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using evdaro.Extensions;

namespace evdaro.Licensing.Xml {
	internal class XmlLicense {

		/// <summary>
		/// Shared by every instance and created on the first construction; xmlLicenseManager is
		/// given this object as its Result.
		/// </summary>
		private static RsaKey xmlLicenseParser;
		/// <summary>
		/// Shared resolver used by Init; CheckOnlineActivation is switched on once, when it is
		/// created.
		/// </summary>
		private static RouteResolver xmlLicenseManager;
		/// <summary>
		/// Stays null when resolving fails, which is what Describe and the null-conditional getters
		/// check for.
		/// </summary>
		private License4 license;

		public string Filename { get; private set; }
		public string ProductName { get; private set; }


		/// <summary>
		/// Set by Load or Init; the internal setter also lets other licensing code in the assembly
		/// change it.
		/// </summary>
		public LicensingStates State { get; internal set; }

		/// <summary>
		/// Both static fields are filled only while still null, so later instances reuse the first
		/// key and resolver. Init needs xmlLicenseManager to be set, and it always is, because both
		/// factory methods construct through here.
		/// </summary>
		private XmlLicense() {
			if (xmlLicenseParser == null) {
				xmlLicenseParser = RsaKey.FromBase64(System.String.Concat("Licensing.", "LicensingPublicKey.pub.xml"));
			}

			if (xmlLicenseManager == null) {
				xmlLicenseManager = new RouteResolver() { Result = xmlLicenseParser };
				xmlLicenseManager.Conventions.Settings.CheckOnlineActivation = true;
			}
		}




		/// <summary>
		/// A null or empty name, or a missing file, gives NoLicenseFilePresent without reading
		/// anything. Any exception from reading or from Init becomes LicenseParsingError, including
		/// the ArgumentOutOfRangeException Init can throw for an unmapped status. Other outcomes
		/// keep the state Init chose.
		/// </summary>
		public static XmlLicense Load(string filename, string productName) {
			var result = new XmlLicense() { Filename = filename, ProductName = productName };

			if (System.String.IsNullOrEmpty(filename) || !System.IO.File.Exists(filename)) {
				result.State = LicensingStates.NoLicenseFilePresent;

				return result;
			}

			try {
				var licenseXml = System.IO.File.ReadAllText(filename);
				result.Init(licenseXml);
			}
			catch (System.Exception) {
				result.State = LicensingStates.LicenseParsingError;
				return result;
			}

			return result;
		}
		/// <summary>
		/// Unlike Load, this does not wrap Init, so an exception escaping Init reaches the caller.
		/// Filename stays null, so FilenameOnly returns null as well.
		/// </summary>
		internal static XmlLicense FromContent(string licenseXml, string productName) {
			var result = new XmlLicense() { Filename = null, ProductName = productName };
			result.Init(licenseXml);

			return result;
		}

		

		/// <summary>
		/// Resolves the text and sets State. If the edition name is null or differs from
		/// ProductName (ordinal, case-sensitive), the state is LicenseForWrongProduct. A match
		/// gives ValidLicensePresent, or Trial when HasProductFeature is set. StateText is set only
		/// on the exception paths, so it stays null after a successful resolve.
		/// </summary>
		private void Init(string licenseXml) {
			try {
				license = xmlLicenseManager.Resolve(licenseXml, null, null);


				if (license.Edition.Name == null || !license.Edition.Name.Equals(ProductName)) {
					State = LicensingStates.LicenseForWrongProduct;
				}
				else {
					State = LicensingStates.ValidLicensePresent;
					if (license.HasProductFeature) {
						State = LicensingStates.Trial;
					}
				}

			}
			catch (System.IO.FileNotFoundException) {
				State = LicensingStates.NoLicenseFilePresent;
			}
			catch (global::LicenseException e) {
				// A wrapped FileNotFoundException is treated like a missing file; every other
				// status is mapped by the switch.
				if (e.InnerException is System.IO.FileNotFoundException) {
					State = LicensingStates.NoLicenseFilePresent;
				}
				else {
					switch (e.Status) {
						case Babel.Licensing.LicenseStatus.InternalError:
						case Babel.Licensing.LicenseStatus.BadLicenseFormat:
						case Babel.Licensing.LicenseStatus.AssemblyNotSigned:
						case Babel.Licensing.LicenseStatus.AssemblyNotLicensed:
						case Babel.Licensing.LicenseStatus.ComponentNotLicensed:
						case Babel.Licensing.LicenseStatus.NoSignature:
						case Babel.Licensing.LicenseStatus.NoPublicKey:
						case Babel.Licensing.LicenseStatus.InvalidSignature:
						case Babel.Licensing.LicenseStatus.BadRestrictionFormat:
						case Babel.Licensing.LicenseStatus.MultipleLicenseValidationErrors:
							State = LicensingStates.LicenseParsingError;
							break;
						case Babel.Licensing.LicenseStatus.TimeRollback:
							State = LicensingStates.TimeRollback;
							break;
						case Babel.Licensing.LicenseStatus.LicenseExpired:
							State = LicensingStates.LicenseExpired;
							break;
						case Babel.Licensing.LicenseStatus.InvalidRestriction:
						case Babel.Licensing.LicenseStatus.RestrictionExpired:
							State = LicensingStates.RestrictionExpired;
							break;
						case Babel.Licensing.LicenseStatus.Valid:
							State = LicensingStates.ValidLicensePresent;
							break;
						// A throw from inside a catch clause is not caught by the sibling catch
						// below. Load turns it into LicenseParsingError, while FromContent passes
						// it on to its caller.
						default:
							throw new System.ArgumentOutOfRangeException();
					}

					StateText = XmlLicensing.GetStateText(e);
				}
			}
			catch (System.Exception e) {
				State = LicensingStates.LicenseParsingError;
				StateText = XmlLicensing.GetStateText(e);
			}

		}

		/// <summary>
		/// Prefers the licensee name and falls back to the email when the name is null. Returns
		/// null when there is no license or no licensee.
		/// </summary>
		public string Licensee {
			get {
				if (license?.Licensee != null) {
					if (license.Licensee.Name == null) {
						return license.Licensee.Email;
					}

					return license.Licensee.Name;
				}

				return null;
			}
		}

		public string FilenameOnly {
			get {
				return System.IO.Path.GetFileName(Filename);
			}
		}

		public string LicenseId {
			get {
				return license?.DisplayName ?? "";
			}
		}

		/// <summary>
		/// IssueDate and ExpirationDate are null when no license is loaded or the date is absent;
		/// Expires and ExpiresIn build on ExpirationDate.
		/// </summary>
		public bool Expires {
			get {
				return null != ExpirationDate;
			}
		}

		public System.DateTimeOffset? IssueDate {
			get {
				return (System.DateTimeOffset?)license?.IssueDate?.ToLocalTime();
			}
		}


		public System.DateTimeOffset? ExpirationDate {
			get {
				return (System.DateTimeOffset?)license?.ExpiryDate3?.ToLocalTime();
			}
		}


		/// <summary>
		/// Positive before expiry and negative after it, since the current local time is subtracted
		/// from the expiry.
		/// </summary>
		public System.TimeSpan? ExpiresIn {
			get {
				if (null == ExpirationDate) {

					return null;
				}

				return ExpirationDate.Value.ToLocalTime() - System.DateTime.Now;
			}
		}


		/// <summary>
		/// Picks the largest unit that is at least one. For example, 36 hours left gives TotalDays
		/// 1.5 and "1.5 days", and 90 minutes gives "1.5 hours". Under an hour gives the
		/// less-than-one-hour text, and so does an expiry already passed, because its totals are
		/// negative.
		/// </summary>
		public string ExpiresInString {
			get {
				var expiresIn = this.ExpiresIn;

				if (expiresIn != null) {

					if (expiresIn.Value.TotalDays >= 1) {
						return $"{expiresIn.Value.TotalDays:F1} {"days"}";
					}


					if (expiresIn.Value.TotalHours >= 1) {
						return $"{expiresIn.Value.TotalHours:F1} {"hours"}";
					}

					return " -- less than 1 hour.";
				}

				return $" -- {"Does not expire."}";
			}
		}

		public bool OnlineActivationExpires {
			get {
				return this.OnlineActivationDate != null;
			}
		}


		/// <summary>
		/// Reads the OnlineActivationExpirationDate field and parses it with DateTimeOffset.Parse
		/// under the current culture, so a value that does not parse throws FormatException from
		/// this getter.
		/// </summary>
		public System.DateTimeOffset? OnlineActivationDate {
			get {
				var expirationDate = FindOnlineActivation("OnlineActivationExpirationDate");

				if (expirationDate == null) {
					return null;
				}

				return System.DateTimeOffset.Parse(expirationDate.Value).ToLocalTime();
			}
		}


		public System.TimeSpan? OnlineActivationTimeLeft {
			get {
				if (!OnlineActivationExpires) {
					return null;
				}

				return OnlineActivationDate.Value.ToLocalTime() - System.DateTime.Now;
			}
		}



		/// <summary>
		/// Uses the same unit choice as ExpiresInString, but writes the totals unformatted, with
		/// all their decimals.
		/// </summary>
		public string OnlineActivationTimeLeftString {
			get {
				var expiresIn = OnlineActivationTimeLeft;

				if (expiresIn != null) {

					if (expiresIn.Value.TotalDays >= 1) {
						return $"({"expires in"} {expiresIn.Value.TotalDays} {"days"})";
					}


					if (expiresIn.Value.TotalHours >= 1) {
						return $"({"expires in"} {expiresIn.Value.TotalHours} {"hours"})";
					}

					return $"({"expires in less than an hour"})";
				}

				return $"({"online activation does not expire"})";
			}
		}

		/// <summary>
		/// Returns an empty string when there is no activation date field, so callers can append it
		/// without checking.
		/// </summary>
		public string OnlineActivationExpiresSummaryString {
			get {
				if (OnlineActivationExpires) {
					return $"Online activation expires {OnlineActivationTimeLeftString} (on {OnlineActivationDate})";

				}
				else {
					return "";
				}
			}
		}



		/// <summary>
		/// HasFeatures, HasFields and HasRestrictions read Products, Addons and Components2
		/// respectively. Each is false when the license or its collection is null or empty.
		/// </summary>
		public bool HasFeatures {
			get {
				return license?.Products?.Any() ?? false;
			}
		}

		public bool HasFields {
			get {
				return license?.Addons?.Any() ?? false;
			}
		}

		public bool HasRestrictions {
			get {
				return license?.Components2?.Any() ?? false;
			}
		}



		/// <summary>
		/// Builds a multi-line report. With no license it holds one line naming State. Otherwise it
		/// lists issue date, licensee, expiry or a no-expiry line, then restrictions, features and
		/// fields, each with a heading or a none message. Lines are joined by Environment.NewLine.
		/// Only LicenseException is caught here, and it is turned into a message in place of the
		/// report.
		/// </summary>
		public string Describe() {
			try {
				List<string> result = new List<string>();

				if (null == license) {
					result.Add(StringExtensions.SafeFormat(Localization.Strings.LocalizedMessage21, new object[] { State.ToString() }));

				}
				else {
					if (IssueDate.HasValue) {
						result.Add(StringExtensions.SafeFormat(Localization.Strings.LocalizedMessage13, new object[] { IssueDate.Value.ToString("yyyy-MM-dd") }));
					}

					if (license.Licensee != null) {
						result.Add(StringExtensions.SafeFormat(Localization.Strings.LocalizedMessage14, new object[] { license.Licensee.Name, license.Licensee.Email }));
					}

					if (ExpirationDate.HasValue) {
						result.Add(StringExtensions.SafeFormat(Localization.Strings.LocalizedMessage16, new object[] { ExpirationDate.Value.ToString("yyyy-MM-dd") }));
					}
					else {
						result.Add(Localization.Strings.LocalizedMessage03);
					}




					if (HasRestrictions) {
						result.Add(Localization.Strings.LocalizedMessage12);

						foreach (var restriction in license.Components2) {
							// ExpiryPolicy and TokenDataRule entries get detailed lines; any other
							// restriction is shown only by its LastBuilt value.
							if (restriction is ExpiryPolicy) {
								var expiryPolicy = (ExpiryPolicy)restriction;
								result.Add("  Date Time Restriction: ");


								if (expiryPolicy.LastBuilt.HasValue)
									result.Add($"       Start Date: {expiryPolicy.LastBuilt:yyyy-MM-dd}");



								if (expiryPolicy.MaxDays.HasValue)
									result.Add($"  Day Time Start Time: {expiryPolicy.MaxDays} days");


								if (expiryPolicy.MaxCount.HasValue)
									result.Add($"  Day Time Start Time: {expiryPolicy.RemainingCount} / {expiryPolicy.MaxCount}");


								if (expiryPolicy.MaxAge.HasValue)
									result.Add("  Day Time Start Time: " + TimeSpanExtensions.ToReadableStringOrDefault(expiryPolicy.RemainingAge) + " with expiration date in " + TimeSpanExtensions.ToReadableStringOrDefault(expiryPolicy.MaxAge));
							}
							else if (restriction is TokenDataRule) {
								var tokenDataRule = (TokenDataRule)restriction;

								result.Add("  Offline Data Restriction: ");

								if (tokenDataRule.LastBuilt.HasValue) {
									result.Add($"       Start Date: {tokenDataRule.LastBuilt:yyyy-MM-dd}");
								}
								// The token line is also guarded by LastBuilt, so both lines
								// appear together or not at all.
								if (tokenDataRule.LastBuilt.HasValue) {
									result.Add("     Product Identifier: " + tokenDataRule.Token);
								}
							}
							else {
								result.Add($"  Restriction: {restriction.LastBuilt}");
							}

						}

					}
					else {
						result.Add(Localization.Strings.LocalizedMessage11);
					}


					if (HasFeatures) {
						result.Add(Localization.Strings.LocalizedMessage07);

						foreach (var feature in license.Products) {
							result.Add($"  {feature.Name}{(feature.ExpiresAt.HasValue ? String.Concat(" expires ", feature.ExpiresAt.Value.ToString(@"yyyy-MM-dd")) : "")}");
						}
					}
					else {
						result.Add(Localization.Strings.LocalizedMessage09);
					}

					if (HasFields) {
						result.Add(Localization.Strings.LocalizedMessage08);

						foreach (var field in license.Addons) {
							result.Add($"  {field.Name}: {field.Value}");
						}
					}
					else {
						result.Add(Localization.Strings.LocalizedMessage10);
					}


				}

				return System.String.Join(System.Environment.NewLine, result);
			}
			catch (global::LicenseException e) {
				if (e.InnerException is System.IO.FileNotFoundException) {
					return Localization.Strings.LocalizedMessage20;
				}

				return StringExtensions.SafeFormat(Localization.Strings.LocalizedMessage05, new object[] { e.Message, e.Status.ToString() });
			}
		}


		/// <summary>
		/// Returns a feature with the given feature name.
		/// </summary>
		/// <param name="featureName">Name of the feature you want to retrieve</param>
		/// <returns>The feature, <code>null</code> if not found.</returns>
		public LicenseRecord2 FindFeature(string featureName) {
			// The first case-insensitive, current-culture name match wins. license and its
			// Products must be set, as neither is checked for null here.
			var feature = license.Products.FirstOrDefault(d => d.Name.Equals(featureName, System.StringComparison.CurrentCultureIgnoreCase));

			if (feature == null) {
				return null;
			}


			var result = new LicenseRecord2() { Name = featureName };

			// An empty or missing payload gives a null Signature rather than an empty string.
			result.Signature = (feature.Payload != null && feature.Payload.Length > 0) ? System.Text.Encoding.UTF8.GetString(feature.Payload) : null;

			result.Key = feature.Group;

			result.ExpiryDate = feature.ExpiresAt;

			// True only once the feature's expiry has passed. For example, a feature that expired
			// yesterday gives true, and one with no expiry gives false.
			result.IsTrial = feature.ExpiresAt != null && System.DateTime.Now > feature.ExpiresAt.Value;

			return result;
		}

		/// <summary>
		/// Returns a field with the given field name.
		/// </summary>
		/// <param name="fieldName">Name of the field you want to retrieve</param>
		/// <returns>The field, <code>null</code> if not found.</returns>
		public NameValuePair FindOnlineActivation(string fieldName) {
			// Returns null when no license is loaded or no field matches. The returned pair
			// carries the requested name, not the stored spelling.
			var field = license?.Addons.FirstOrDefault(d => d.Name.Equals(fieldName, System.StringComparison.CurrentCultureIgnoreCase));

			if (field == null) {
				return null;
			}


			return new NameValuePair() { Name = fieldName, Value = field.Value };
		}


		/// <summary>
		/// Returns every case-insensitive match, or an empty list, with each Name set to the
		/// requested spelling. license and Addons must be set.
		/// </summary>
		public System.Collections.Generic.List<NameValuePair> FindFields(string fieldName) {
			return license.Addons.Where(d => d.Name.Equals(fieldName, System.StringComparison.CurrentCultureIgnoreCase)).Select(d => new NameValuePair() { Name = fieldName, Value = d.Value }).ToList();
		}



		public string FeaturesString {
			get {
				if (HasFeatures) {
					List<string> parts = new List<string>();

					foreach (var feature in license.Products) {
						// Dates use MM/dd/yyyy here, while Describe shows them as yyyy-MM-dd.
						parts.Add(feature.Name + (feature.ExpiresAt.HasValue ? "(expires " + feature.ExpiresAt.Value.ToString(@"MM/dd/yyyy") + ")" : ""));
					}

					return String.Join(", ", parts);


				}
				else {
					return "[No Features Present]";
				}
			}
		}



		public string FieldsString {
			get {
				// Entries named exactly BillCode (case-sensitive) are left out. If that leaves
				// none, or there is no license, the placeholder is returned.
				var fields = license?.Addons?.Where(d => d.Name != "BillCode");
				if (fields != null) {

					if (fields.Any()) {
						List<string> parts = new List<string>();

						foreach (var @field in fields) {
							parts.Add($"{@field.Name}={@field.Value}");
						}

						return String.Join(", ", parts);
					}
				}



				return $"[No Fields Present]";
			}
		}


		public string RestrictionsString {
			get {
				if (HasRestrictions) {
					List<string> parts = new List<string>();

					// TokenDataRule entries show their token after the name; other restrictions
					// show the name followed by a bare separator.
					foreach (var restriction in license.Components2) {
						if (restriction is TokenDataRule) {
							var tokenDataRule = restriction as TokenDataRule;
							parts.Add(tokenDataRule.Name + " -- " + tokenDataRule.Token);
						}
						else {
							parts.Add(restriction.Name + " -- ");
						}
					}



					return String.Join(", ", parts);


				}
				else {
					return "No Restrictions";
				}
			}
		}


		/// <summary>
		/// Only ValidLicensePresent counts, so Trial, LicenseForWrongProduct and every error state
		/// return false.
		/// </summary>
		public bool IsValid {
			get {
				return State == LicensingStates.ValidLicensePresent;
			}
		}


		/// <summary>
		/// Init fills this from the exception through XmlLicensing.GetStateText when resolving
		/// fails; otherwise it is null unless set from outside.
		/// </summary>
		public string StateText { get; set; }
	}
}
