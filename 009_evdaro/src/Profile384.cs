/// <summary>
/// Supplies the Level384 CryptoContext. The point and all four domain values come from the aqv
/// object that arz.luj returns. Unlike the 192 and 256 profiles, the encoded value is parsed as
/// base 16.
/// </summary>
internal sealed class Profile384 : CryptoContext
{
	private byte[] encoded;

	private IPoint point;

	private KeyDomain domain;

	private string name;

	public KeyOptions Level => KeyOptions.Level384;

	public byte[] Encoded => encoded;

	public IPoint Point => point;

	public KeyDomain Domain => domain;

	public string Name => name;

	public Profile384()
	{
		encoded = aij.kjk(new BigInteger(StringDecoder.mdm(StringTable.mds(14658), 57791), 16));
		name = StringDecoder.mdm(StringTable.mds(15184), 57872);
		aqv parameters = arz.luj(StringDecoder.mdm(StringTable.mds(15312), 61283));
		point = parameters.oyf;
		domain = new KeyDomain(parameters.oyf, parameters.oyg, parameters.oyh, parameters.oyi);
	}
}
