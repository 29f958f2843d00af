/*
 * Collects stateless static helpers: hex formatting, reversal and XOR of byte arrays, hashing
 * strings into GUID or Base32 text, wildcard-aware name matching, XML element and attribute
 * readers, JSON diagnostic reports and small file-system utilities. The class has no fields, so
 * each method depends only on its arguments and the classes it calls. The report builders nest.
 * The process report calls the module report for each loaded module. The exception report calls
 * itself once per inner exception with recursion turned off, which keeps its output one level
 * deep.
 */
using System.Text.Json.Nodes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

internal static class CommonHelpers
{
	/// <summary>
	/// Each byte becomes two characters, high nibble first, so the output is twice the input
	/// length; for example 0x3C gives "3c", or "3C" when up is true. A null array yields an empty
	/// string rather than throwing.
	/// </summary>
	internal static string ToHexString(byte[] ba, bool up)
	{
		if (ba == null)
		{
			return string.Empty;
		}
		char[] array = new char[ba.Length * 2];
		int num = 0;
		for (int i = 0; i < ba.Length; i++)
		{
			byte b = ba[i];
			array[num++] = ToHexChar(b >> 4, up);
			array[num++] = ToHexChar(b & 0xF, up);
		}
		return new string(array);
	}

	/// <summary>
	/// Maps 0–9 to ASCII digits (48 is '0') and 10–15 to letters from 'A' (65) or 'a' (97); both
	/// callers pass a nibble, so values stay within 0–15 and no range check is done.
	/// </summary>
	private static char ToHexChar(int num, bool upper)
	{
		if (0 <= num && num <= 9)
		{
			return (char)(num + 48);
		}
		return (char)(num - 10 + (upper ? 65 : 97));
	}

	/// <summary>
	/// A short read at end of stream throws instead of returning a partial array, so callers always
	/// get exactly iSize bytes, in reverse of their stream order.
	/// </summary>
	public static byte[] ReadReversedBytes(BinaryReader br, int iSize)
	{
		byte[] array = br.ReadBytes(iSize);
		if (array.Length != iSize)
		{
			throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(82425), 58807));
		}
		Array.Reverse(array);
		return array;
	}

	public static void WriteReversedBytes(BinaryWriter bw, byte[] ba)
	{
		// Clones first so the caller's array keeps its original order; reversing in place would
		// change data the caller may still use.
		byte[] array = (byte[])ba.Clone();
		Array.Reverse(array);
		bw.Write(array);
	}

	/// <summary>
	/// XORs count bytes starting at ba[offset], cycling through the key from its start; with a
	/// 3-byte key, byte offset+4 uses xorKey[1]. Running it twice with the same key restores the
	/// data. An empty key with count above zero throws DivideByZeroException from the modulo.
	/// </summary>
	public static void XorBytes(byte[] ba, byte[] xorKey, int offset, int count)
	{
		int keyLength = xorKey.Length;
		for (int i = 0; i < count; i++)
		{
			ba[i + offset] ^= xorKey[i % keyLength];
		}
	}

	public static byte[] CreateRandomBytes(int iKeySize)
	{
		byte[] array = new byte[iKeySize];
		new NonceSource().NextBytes(array);
		return array;
	}

	public static bool IsNullOrEmptyBytes(byte[] a)
	{
		return a == null || a.Length == 0;
	}

	/// <summary>
	/// Extension form of the same null-or-empty test for arrays of any element type.
	/// </summary>
	public static bool IsNullOrEmptyArray<T>(this T[] data)
	{
		return data == null || data.Length == 0;
	}

	/// <summary>
	/// A null or empty pattern list counts as matching everything. Otherwise the text matches if
	/// any pattern equals it under sc or, for patterns containing a wildcard, the WildcardRegex
	/// matches. Every comparison other than Ordinal makes the regex case-insensitive.
	/// </summary>
	public static bool MatchesAnyPattern(List<string> lsPattern, string sComparisonText, StringComparison sc)
	{
		if (lsPattern == null || lsPattern.Count == 0)
		{
			return true;
		}
		foreach (string pattern in lsPattern)
		{
			Regex regex = null;
			if (WildcardRegex.ContainsWildcard(pattern))
			{
				regex = (sc != StringComparison.Ordinal) ? new WildcardRegex(pattern, RegexOptions.IgnoreCase) : new WildcardRegex(pattern);
			}
			// Exact equality is tried before the regex, so a pattern that matches literally never
			// runs the regex.
			if (string.Equals(pattern, sComparisonText, sc))
			{
				return true;
			}
			if (regex != null && regex.IsMatch(sComparisonText))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Null or empty input returns a fixed seed instead of 0. Otherwise each character is mixed
	/// into a running 32-bit XOR, with a shift amount that counts up and wraps from 31 back to 0.
	/// </summary>
	public static int ComputeStringHash(string password)
	{
		if (string.IsNullOrEmpty(password))
		{
			return 19218983;
		}
		int hash = 0;
		int shift = 0;
		for (int i = 0; i < password.Length; i++)
		{
			int ch = password[i];
			// Shifts bind tighter than ^, and ^ tighter than |, so this is (ch << shift) | ((ch >>
			// shift) ^ constant); with shift 0 the first character contributes ch | (ch ^
			// constant).
			hash ^= ch << shift | ch >> shift ^ 1160882098;
			shift = (shift + 1) % 32;
		}
		return hash;
	}

	/// <summary>
	/// Seeds GuidGenerator with ComputeStringHash of the same text, feeds it the UTF-8 bytes and
	/// Base32-encodes its bytes; CreateGuidFromString runs the same steps and differs only in
	/// returning a Guid. A null pass throws from Encoding.GetBytes even though the hash accepts
	/// null.
	/// </summary>
	public static string ComputeHashText(string pass)
	{
		GuidGenerator generator = new GuidGenerator(ComputeStringHash(pass));
		byte[] bytes = Encoding.UTF8.GetBytes(pass);
		generator.ComputeHash(bytes, 0, bytes.Length);
		return new Base32Codec().Encode(generator.Bytes);
	}

	public static Guid CreateGuidFromString(string pass)
	{
		GuidGenerator generator = new GuidGenerator(ComputeStringHash(pass));
		byte[] bytes = Encoding.UTF8.GetBytes(pass);
		generator.ComputeHash(bytes, 0, bytes.Length);
		return generator.ToGuid();
	}

	/// <summary>
	/// Returns true for null, empty, or text made only of whitespace; the scan stops at the first
	/// non-whitespace character.
	/// </summary>
	public static bool IsNullOrWhiteSpaceText(string value)
	{
		if (value != null)
		{
			for (int i = 0; i < value.Length; i++)
			{
				if (!char.IsWhiteSpace(value[i]))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Trims before measuring, so surrounding whitespace does not count against maxLength. Longer
	/// text keeps its first maxLength characters plus a fixed suffix, so the result can exceed
	/// maxLength by the suffix length. A negative maxLength makes Substring throw.
	/// </summary>
	public static string TruncateText(string str, int maxLength)
	{
		if (str == null)
		{
			return null;
		}
		str = str.Trim();
		if (str.Length > maxLength)
		{
			str = str.Substring(0, maxLength) + StringDecoder.mdm(StringTable.mds(82166), 63648);
		}
		return str;
	}

	/// <summary>
	/// Splits on every character the platform forbids in file names and drops empty pieces, so a
	/// run of invalid characters collapses into one separator when rejoined; trailing dots are then
	/// removed. A null target throws from Split.
	/// </summary>
	public static string SanitizeFileName(string target)
	{
		char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
		return string.Join(StringDecoder.mdm(StringTable.mds(82056), 59605), target.Split(invalidFileNameChars, StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');
	}

	internal static object CreateInstance(Type type)
	{
		return CreateInstanceWithArgs(type, null);
	}

	/// <summary>
	/// A null args array selects the parameterless constructor; a missing or inaccessible
	/// constructor surfaces as Activator's exception.
	/// </summary>
	internal static object CreateInstanceWithArgs(Type type, object[] args)
	{
		if (type == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(81935), 61952));
		}
		return Activator.CreateInstance(type, args);
	}

	internal static Attribute GetAttribute(Type type, Type attributeType, bool inherit = false)
	{
		return Attribute.GetCustomAttribute(type, attributeType, inherit);
	}

	internal static byte[] GetAssemblyPublicKey(Type t)
	{
		if (t == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(81948), 57829));
		}
		return GetStrongNameKey(t.Assembly);
	}

	/// <summary>
	/// Returns null both when the assembly has no public key and when the key is shorter than 160
	/// bytes, so callers test only for null.
	/// </summary>
	internal static byte[] GetStrongNameKey(Assembly assembly)
	{
		if (assembly == null)
		{
			throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(82887), 58555));
		}
		byte[] array = assembly.GetName().GetPublicKey();
		if (!HasStrongNameKey(array))
		{
			return null;
		}
		return array;
	}

	private static bool HasStrongNameKey(byte[] a)
	{
		return a != null && a.Length >= 160;
	}

	/// <summary>
	/// A missing child returns null, while an empty child returns an empty string, letting callers
	/// tell the two cases apart.
	/// </summary>
	public static string GetChildElementValue(this XElement xmlE, string sName)
	{
		XElement xElement = xmlE.Element(sName);
		if (!(xElement != null))
		{
			return null;
		}
		return xElement.Value;
	}

	public static byte[] GetChildElementBytes(this XElement xmlE, string sName)
	{
		XElement xElement = xmlE.Element(sName);
		if (!(xElement != null))
		{
			return null;
		}
		return xElement.DecodeBase64Value();
	}

	/// <summary>
	/// An empty element decodes to an empty array; text that is not valid Base64 throws
	/// FormatException to the caller.
	/// </summary>
	public static byte[] DecodeBase64Value(this XElement xmlE)
	{
		string value = xmlE.Value;
		if (!(value != null))
		{
			return null;
		}
		return Convert.FromBase64String(value);
	}

	public static string GetAttributeValue(this XElement xmlE, string sName)
	{
		XAttribute xAttribute = xmlE.Attribute(sName);
		if (!(xAttribute != null))
		{
			return null;
		}
		return xAttribute.Value;
	}

	/// <summary>
	/// Non-numeric or out-of-range text is swallowed and reported as null, the same as a missing
	/// attribute.
	/// </summary>
	public static int? GetAttributeInt(this XElement xmlE, string sName)
	{
		XAttribute xAttribute = xmlE.Attribute(sName);
		try
		{
			if (xAttribute != null)
			{
				return XmlConvert.ToInt32(xAttribute.Value);
			}
		}
		catch (Exception)
		{
		}
		return null;
	}

	/// <summary>
	/// RoundtripKind keeps the kind implied by the text: a trailing Z gives Utc, an explicit offset
	/// gives Local and no zone gives Unspecified. Unparsable text returns null.
	/// </summary>
	public static DateTime? GetAttributeDateTime(this XElement xmlE, string sName)
	{
		XAttribute xAttribute = xmlE.Attribute(sName);
		try
		{
			if (xAttribute != null)
			{
				return DateTime.Parse(xAttribute.Value, null, DateTimeStyles.RoundtripKind);
			}
		}
		catch (Exception)
		{
		}
		return null;
	}

	/// <summary>
	/// XmlConvert formats with the invariant culture, so the output does not vary with the
	/// machine's locale.
	/// </summary>
	public static string FormatXmlDateTime(DateTime dt)
	{
		return XmlConvert.ToString(dt, StringDecoder.mdm(StringTable.mds(82827), 61343));
	}

	/// <summary>
	/// Records message, type name, source and optionally the stack trace split into lines. Inner
	/// exceptions are collected by walking the InnerException chain here, each reported with
	/// bRecursive false so it lists no inners of its own. bIncludeStackTrace keeps its default for
	/// inners, so their stack traces are always included.
	/// </summary>
	public static JsonObject BuildExceptionReport(Exception ex, bool bRecursive = true, bool bIncludeStackTrace = true)
	{
		JsonObject report = new JsonObject();
		report.fdt(StringDecoder.mdm(StringTable.mds(82854), 63051), ex.Message);
		report.fdt(StringDecoder.mdm(StringTable.mds(90563), 58891), ex.GetType().FullName);
		report.fdt(StringDecoder.mdm(StringTable.mds(90592), 62035), ex.Source);
		if (bIncludeStackTrace)
		{
			report.fdt(StringDecoder.mdm(StringTable.mds(90611), 59590), SplitLines(ex.StackTrace));
		}
		if (bRecursive && ex.InnerException != null)
		{
			DiagnosticInfoList innerList = new DiagnosticInfoList();
			for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
			{
				innerList.Add(BuildExceptionReport(inner, bRecursive: false));
			}
			report.fdt(StringDecoder.mdm(StringTable.mds(90514), 63434), innerList);
		}
		return report;
	}

	/// <summary>
	/// Splits on two separators and drops empty entries, so blank lines vanish; null or empty input
	/// returns null rather than an empty array.
	/// </summary>
	private static string[] SplitLines(string psData)
	{
		if (string.IsNullOrEmpty(psData))
		{
			return null;
		}
		return psData.Split(new string[2]
		{
			StringDecoder.mdm(StringTable.mds(90464), 57749),
			StringDecoder.mdm(StringTable.mds(90383), 63244)
		}, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Location is empty for assemblies loaded from bytes, so the file version is looked up only
	/// when a path exists, and a failure reading it just leaves that key out.
	/// </summary>
	public static JsonObject BuildAssemblyReport(Assembly oA)
	{
		JsonObject report = new JsonObject();
		report.fdt(StringDecoder.mdm(StringTable.mds(90379), 62801), oA.FullName);
		if (!string.IsNullOrEmpty(oA.Location))
		{
			try
			{
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(oA.Location);
				report.fdv(StringDecoder.mdm(StringTable.mds(90251), 63454), versionInfo.FileVersion);
			}
			catch (Exception)
			{
			}
		}
		report.fdt(StringDecoder.mdm(StringTable.mds(90277), 61515), oA.IsFullyTrusted);
		return report;
	}

	/// <summary>
	/// Values that can throw for protected or exited processes sit in try blocks, and an exception
	/// skips the rest of its block only. Memory counters and counts are read outside any try, so
	/// their exceptions reach the caller. With bIncludeModules, each module the comparison does not
	/// match to MainModule is reported, and a module that throws is skipped.
	/// </summary>
	public static JsonObject BuildProcessReport(Process oP, bool bIncludeModules = false)
	{
		JsonObject report = new JsonObject();
		report.fdt(StringDecoder.mdm(StringTable.mds(90210), 61183), oP.Id);
		report.fdt(StringDecoder.mdm(StringTable.mds(91118), 62373), oP.SessionId);
		report.fdv(StringDecoder.mdm(StringTable.mds(91037), 57762), oP.ProcessName);
		try
		{
			if (oP.MainModule != null)
			{
				ProcessModule mainModule = oP.MainModule;
				report.fdv(StringDecoder.mdm(StringTable.mds(91026), 57631), mainModule.FileName);
				JsonObject target = report;
				string sKey = StringDecoder.mdm(StringTable.mds(92859), 59436);
				FileVersionInfo fileVersionInfo = mainModule.FileVersionInfo;
				target.fdv(sKey, (fileVersionInfo != null) ? fileVersionInfo.FileVersion : null);
			}
			if (oP.StartInfo != null)
			{
				ProcessStartInfo startInfo = oP.StartInfo;
				report.fdv(StringDecoder.mdm(StringTable.mds(92757), 60948), startInfo.Arguments);
				report.fdv(StringDecoder.mdm(StringTable.mds(92793), 60334), startInfo.UserName);
				report.fdv(StringDecoder.mdm(StringTable.mds(92674), 60314), startInfo.WorkingDirectory);
			}
		}
		catch (Exception)
		{
		}
		report.fdv(StringDecoder.mdm(StringTable.mds(95612), 57823), oP.MainWindowTitle);
		report.fdt(StringDecoder.mdm(StringTable.mds(67264), 57470), oP.Responding);
		report.fdt(StringDecoder.mdm(StringTable.mds(66046), 58526), oP.HandleCount);
		report.fdt(StringDecoder.mdm(StringTable.mds(66998), 58247), oP.Threads.Count);
		report.fdt(StringDecoder.mdm(StringTable.mds(65944), 58254), oP.BasePriority);
		try
		{
			report.fdt(StringDecoder.mdm(StringTable.mds(65876), 59753), oP.PriorityClass);
			report.fdt(StringDecoder.mdm(StringTable.mds(65808), 57808), oP.StartTime);
			report.fdt(StringDecoder.mdm(StringTable.mds(65804), 62118), oP.HasExited);
			// ExitCode and ExitTime throw until the process has exited, so they are read only
			// after HasExited is true.
			if (oP.HasExited)
			{
				report.fdt(StringDecoder.mdm(StringTable.mds(65675), 63562), oP.ExitCode);
				report.fdt(StringDecoder.mdm(StringTable.mds(66381), 60848), oP.ExitTime);
			}
			report.fdt(StringDecoder.mdm(StringTable.mds(73009), 63038), oP.TotalProcessorTime);
			report.fdt(StringDecoder.mdm(StringTable.mds(71973), 60464), oP.UserProcessorTime);
		}
		catch (Exception)
		{
		}
		report.fdt(StringDecoder.mdm(StringTable.mds(72656), 60087), oP.PrivateMemorySize64);
		report.fdt(StringDecoder.mdm(StringTable.mds(72202), 58916), oP.WorkingSet64);
		report.fdt(StringDecoder.mdm(StringTable.mds(72279), 61915), oP.PeakWorkingSet64);
		report.fdt(StringDecoder.mdm(StringTable.mds(75339), 60315), oP.PagedMemorySize64);
		report.fdt(StringDecoder.mdm(StringTable.mds(72461), 61967), oP.PeakPagedMemorySize64);
		report.fdt(StringDecoder.mdm(StringTable.mds(72499), 57700), oP.VirtualMemorySize64);
		report.fdt(StringDecoder.mdm(StringTable.mds(72447), 62249), oP.PeakVirtualMemorySize64);
		if (bIncludeModules && oP.Modules != null)
		{
			ProcessModuleCollection modules = oP.Modules;
			DiagnosticInfoList moduleList = new DiagnosticInfoList();
			for (int i = 0; i < modules.Count; i++)
			{
				ProcessModule processModule = modules[i];
				try
				{
					// Reading MainModule can throw, which is why this comparison sits inside the
					// per-module try.
					if (processModule != oP.MainModule)
					{
						moduleList.Add(BuildModuleReport(processModule));
					}
				}
				catch
				{
				}
			}
			report.fdt(StringDecoder.mdm(StringTable.mds(75321), 63518), moduleList);
		}
		return report;
	}

	/// <summary>
	/// The base address is written as text: a fixed prefix followed by the address formatted with a
	/// fixed format string. A module with no version info gets a null version.
	/// </summary>
	public static JsonObject BuildModuleReport(ProcessModule ptModule)
	{
		JsonObject report = new JsonObject();
		report.fdt(StringDecoder.mdm(StringTable.mds(77060), 58593), ptModule.FileName);
		JsonObject target = report;
		string sKey = StringDecoder.mdm(StringTable.mds(77689), 57448);
		FileVersionInfo fileVersionInfo = ptModule.FileVersionInfo;
		target.fdv(sKey, (fileVersionInfo != null) ? fileVersionInfo.FileVersion : null);
		report.fdv(StringDecoder.mdm(StringTable.mds(77464), 60643), StringDecoder.mdm(StringTable.mds(76268), 60061) + ptModule.BaseAddress.ToString(StringDecoder.mdm(StringTable.mds(76044), 61694)));
		return report;
	}

	/// <summary>
	/// The output array is sized from the engine before the UTF-8 bytes of text are passed in, and
	/// the final call receives that array at offset 0. A null text throws from GetBytes.
	/// </summary>
	public static byte[] ComputeChecksum(string text)
	{
		ChecksumEngine engine = new ChecksumEngine();
		byte[] array = new byte[engine.__n957923c790b0975101128516()];
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		engine.__n9ac25e8c9f2269d6ed1fbc15(bytes, 0, bytes.Length);
		engine.__n351ff36af45f5b9468ff9f5f(array, 0);
		return array;
	}

	/// <summary>
	/// Null or empty paths are ignored; CreateDirectory also creates any missing parent
	/// directories.
	/// </summary>
	public static void EnsureDirectoryExists(string psDir)
	{
		if (string.IsNullOrEmpty(psDir))
		{
			return;
		}
		if (Directory.Exists(psDir))
		{
			return;
		}
		Directory.CreateDirectory(psDir);
	}

	/// <summary>
	/// Each pass checks existence first, so a successful Delete is confirmed when the next pass
	/// finds no file and returns true. There are at most five passes, with a 100 ms sleep after
	/// each failed one. When passes run out, the result is true only if no exception was ever
	/// caught.
	/// </summary>
	public static bool DeleteFileWithRetry(string psFilePath)
	{
		int num = 5;
		Exception ex = null;
		while (num-- > 0)
		{
			try
			{
				if (!File.Exists(psFilePath))
				{
					return true;
				}
				File.Delete(psFilePath);
			}
			catch (Exception ex2)
			{
				ex = ex2;
				Thread.Sleep(100);
			}
		}
		return ex == null;
	}
}
