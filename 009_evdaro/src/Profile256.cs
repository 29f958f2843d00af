/// <summary>
/// Supplies the Level256 CryptoContext. The point and all four domain values come from the aqv
/// object that arz.luj returns for a decoded name. The encoded bytes come from a BigInteger parsed
/// without a radix.
/// </summary>
internal sealed class Profile256 : CryptoContext
{
	private byte[] encoded;

	private IPoint point;

	private KeyDomain domain;

	private string name;

	public KeyOptions Level => KeyOptions.Level256;

	public byte[] Encoded => encoded;

	public IPoint Point => point;

	public KeyDomain Domain => domain;

	public string Name => name;

	public Profile256()
	{
		encoded = aij.kjk(new BigInteger(StringDecoder.mdm(StringTable.mds(49247), 60084)));
		name = StringDecoder.mdm(StringTable.mds(49880), 57986);
		aqv parameters = arz.luj(StringDecoder.mdm(StringTable.mds(50002), 59728));
		point = parameters.oyf;
		domain = new KeyDomain(parameters.oyf, parameters.oyg, parameters.oyh, parameters.oyi);
	}
}
