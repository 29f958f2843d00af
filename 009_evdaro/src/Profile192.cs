/// <summary>
/// Supplies the Level192 CryptoContext. Unlike Profile112, it takes the point and all four domain
/// values from the single aqv object that arz.luj returns for a decoded name. Its encoded value is
/// parsed without a radix.
/// </summary>
internal sealed class Profile192 : CryptoContext
{
	private byte[] encoded;

	private IPoint point;

	private KeyDomain domain;

	private string name;

	public KeyOptions Level => KeyOptions.Level192;

	public byte[] Encoded => encoded;

	public IPoint Point => point;

	public KeyDomain Domain => domain;

	public string Name => name;

	public Profile192()
	{
		encoded = aij.kjk(new BigInteger(StringDecoder.mdm(StringTable.mds(16147), 58938)));
		name = StringDecoder.mdm(StringTable.mds(14932), 63549);
		aqv parameters = arz.luj(StringDecoder.mdm(StringTable.mds(14801), 59239));
		point = parameters.oyf;
		domain = new KeyDomain(parameters.oyf, parameters.oyg, parameters.oyh, parameters.oyi);
	}
}
