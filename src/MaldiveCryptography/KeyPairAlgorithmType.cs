namespace MaldiveCryptography
{
	/// <summary>
	/// The symmetric ciphers MaldiveSymmetricAlgorithm builds streams of.
	/// </summary>
	public enum KeyPairAlgorithmType
	{
		Rijndael = 0,
		TripleDES = 1,
	}
}
