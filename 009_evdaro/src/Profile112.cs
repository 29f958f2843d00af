/// <summary>
/// Supplies the Level112 CryptoContext. The constructor parses prime, coefficient and order values
/// as base-16 BigIntegers and builds an ajg point object from them. It then derives the base point
/// from a decoded string and wraps the point, base point and order in the KeyDomain. The encoded
/// bytes come from a BigInteger parsed without a radix.
/// </summary>
internal sealed class Profile112 : CryptoContext
{
	private byte[] encoded;

	private IPoint point;

	private KeyDomain domain;

	private string name;

	public KeyOptions Level => KeyOptions.Level112;

	public byte[] Encoded => encoded;

	public IPoint Point => point;

	public KeyDomain Domain => domain;

	public string Name => name;

	public Profile112()
	{
		encoded = aij.kjk(new BigInteger(StringDecoder.mdm(StringTable.mds(15418), 58338)));
		name = StringDecoder.mdm(StringTable.mds(58886), 59554);
		BigInteger prime = new BigInteger(StringDecoder.mdm(StringTable.mds(14837), 57853), 16);
		BigInteger coefficientA = new BigInteger(StringDecoder.mdm(StringTable.mds(15876), 57968), 16);
		BigInteger coefficientB = new BigInteger(StringDecoder.mdm(StringTable.mds(54886), 59786), 16);
		BigInteger order = new BigInteger(StringDecoder.mdm(StringTable.mds(53478), 59875), 16);
		point = new ajg(prime, coefficientA, coefficientB);
		ajl basePoint = point.__nb79e42a475410b686db8a2fd(aix.kls(StringDecoder.mdm(StringTable.mds(54212), 62002)));
		domain = new KeyDomain(point, basePoint, order);
	}
}
