/// <summary>
/// Supplies the Level521 CryptoContext. The point and all four domain values come from the aqv
/// object that arz.luj returns for a decoded name. As in Profile384, the encoded value is parsed as
/// base 16.
/// </summary>
internal sealed class Profile521 : CryptoContext
{
	private byte[] encoded;

	private IPoint point;

	private KeyDomain domain;

	private string name;

	public KeyOptions Level => KeyOptions.Level521;

	public byte[] Encoded => encoded;

	public IPoint Point => point;

	public KeyDomain Domain => domain;

	public string Name => name;

	public Profile521()
	{
		encoded = aij.kjk(new BigInteger(StringDecoder.mdm(StringTable.mds(50597), 60350), 16));
		name = StringDecoder.mdm(StringTable.mds(56654), 59062);
		aqv parameters = arz.luj(StringDecoder.mdm(StringTable.mds(50096), 59841));
		point = parameters.oyf;
		domain = new KeyDomain(parameters.oyf, parameters.oyg, parameters.oyh, parameters.oyi);
	}
}
