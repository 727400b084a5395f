/*
 * Saves and loads one string per stream type as a Rijndael-encrypted file under the persistent
 * data path, with key and IV derived from a fixed password. Each save stores an MD5 of the plain
 * text in PlayerPrefs, and each load checks it. LoadFile therefore returns null for a missing
 * file, a failed decryption or a hash that doesn't match.
 */
using UnityEngine;

using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

// ========================================= 사용 방법 =========================================
//  1. FileStreamSystem.Instance.SaveFile("파일에 저장할 문자열", eFile Index);      // 파일 만들기
//  2. FileStreamSystem.Instance.LoadFile(eFile Index);                              // 파일 읽어들이기
// =============================================================================================

/// <summary>
/// .NET Framework 내 AES를 이용하여 Text 파일을 작성 및 읽어들이기 위한 클래스
/// </summary>
public class FileStreamSystem : MonoSingleton<FileStreamSystem>
{
	const string password = "FILE_STREAM_PASSWORD_PLACEHOLDER";

	public override void OnReset()
	{
	}

	public bool IsExists( eStreamType streamType )
	{
		string fileName = GetFileName(streamType);
		string filePath = GetFilePath(fileName);

		// GetFilePath creates the FileStream folder as a side effect, so this check may create an
		// empty folder.
		return File.Exists(filePath);
	}

	bool checkEncrypt( string filePath, string fileData )
	{
		string curMD5 = GetMD5String( fileData );
		// The hash is stored per full file path. A file never saved on this device has no entry,
		// so it fails.
		string prevMD5 = PlayerPrefs.GetString( string.Format( "{0}_filestream_encryption", filePath ) );
		if( string.IsNullOrEmpty( prevMD5 ) || !prevMD5.Equals( curMD5 ) )
			return false;
		
		return true;
	}

	/// <summary>
	/// fileData을 fileName 파일에 작성하기
	/// </summary>
	public void SaveFile( string fileData, eStreamType streamType )
	{
		string fileName = GetFileName(streamType);
		string filePath = GetFilePath( fileName );
		
		// 패스워드 획득
		PasswordDeriveBytes pdb = GetPassword();
		if( pdb != null )
		{
			// The key is taken first and the IV second, from one running byte sequence of a fresh
			// instance. LoadFile must take the same sizes in the same order to get the same pair.
			EncryptTextToFile(fileData, filePath, pdb.GetBytes(32), pdb.GetBytes(16));
		}
	}

	/// <summary>
	/// fileName 파일로 부터 문자열 읽어들이기
	/// </summary>
	public string LoadFile( eStreamType streamType )
	{
		string fileName = GetFileName(streamType);
		string filePath = GetFilePath( fileName );

		if (File.Exists(filePath))
		{
			// 패스워드 획득
			PasswordDeriveBytes pdb = GetPassword();
			if( pdb != null )
			{
				return DecryptTextFromFile(filePath, pdb.GetBytes(32), pdb.GetBytes(16) );
			}
		}

		return null;
	}


	/// <summary>
	/// fileData를 암호화하여 filePath 파일에 작성
	/// </summary>
	void EncryptTextToFile( string fileData, string filePath, byte[] Key, byte[] IV )
	{
		if (File.Exists(filePath))
		{
			// Exceptions from the steps below reach the caller, and by then the previous file is
			// already deleted.
			File.Delete(filePath);
		}
		try
		{
			// Create a file
			using( FileStream fStream = File.Open( filePath, FileMode.Create ) )
			{
				// Create a new Rijndael object to encrypt the sting
				using( Rijndael rijndaelAlg = Rijndael.Create() )
				{
					// Create a CryptoStream object to write the encryted data to the file.
					using( CryptoStream cStream = new CryptoStream( fStream, rijndaelAlg.CreateEncryptor(Key, IV), CryptoStreamMode.Write ) )
					{
						// Create a StreamWriter object to write the encrypted data to the CryptoStream
						using( StreamWriter sWriter = new StreamWriter( cStream ) )
						{
							sWriter.Write( fileData );
						} 

						// The MD5 is stored only after the writer is disposed, which closes the
						// crypto stream and writes its final block. If writing throws, the old
						// hash stays.
						string curMD5 = GetMD5String( fileData );
						PlayerPrefs.SetString( string.Format( "{0}_filestream_encryption", filePath ), curMD5 );

					} // end using for CryptoStream
				} // end using for Rijndael
			} // end using for FileStream
		}
		catch( Exception )
		{
			throw;
		}
	}
		
	/// <summary>
	/// filePath 파일을 복호화하여 문자열 읽어들이기
	/// </summary>
	string DecryptTextFromFile( string filePath, byte[] Key, byte[] IV )
	{
		try
		{
			// Open the file
			using( FileStream fStream = File.Open( filePath, FileMode.Open ) )
			{
				// Create a new Rijndael object to decrypt the sting
				using( Rijndael rijndaelAlg = Rijndael.Create() )
				{
					// Create a CryptoStream object to read the decrypted data from the file.
					using( CryptoStream cStream = new CryptoStream( fStream, rijndaelAlg.CreateDecryptor(Key, IV), CryptoStreamMode.Read ) )
					{
						// Create a StreamReader object to read the decrypted data from the CryptoStream
						using( StreamReader sReader = new StreamReader( cStream ) )
						{
							string readDatsa = sReader.ReadToEnd();
							// A hash mismatch, e.g. a file copied from another device, gives null
							// just like a read error.
							if( !checkEncrypt( filePath, readDatsa ) )
							{
								return null;
							}
                            else
                            {
                                return readDatsa;
                            }
						}
					} // end using for CryptoStream
				} // end using for Rijndael
			} // end using for FileStream
		}
		catch( Exception )
		{
		}

		// Any exception, such as bad padding from a wrong key or a corrupt file, is swallowed and
		// ends here as null.
		return null;
	}

	/// <summary>
	/// fileName으로 부터 파일 패스를 만든다
	/// </summary>
	string GetFilePath( string fileName )
	{
		string filePath = string.Format( "{0}/{1}", Application.persistentDataPath, "FileStream" );
		if( !Directory.Exists( filePath ) )
		{
			Directory.CreateDirectory( filePath );
		} 

		return string.Format( "{0}/{1}", filePath, fileName );
	}

	string GetFileName( eStreamType streamType )
	{
        // 필요한것만..ㅎㅎ
        if ( streamType == eStreamType.RANKING )
            return "ranking_file.dat";
		// Every stream type other than RANKING shares this file, so those types overwrite each
		// other.
		return "default_file.dat";
	}

	string GetMD5String( string fileData )
	{
		return ResourceManager.MakeMd5( fileData );
	}

	/// <summary>
	/// 주어진 패스로 부터 Encrypte, Decrypt용 비밀번호 객체 획득
	/// </summary>
	PasswordDeriveBytes GetPassword()
	{
		// The password's ASCII bytes are also the salt, so every call derives the same key and IV.
		return new PasswordDeriveBytes( password, Encoding.ASCII.GetBytes( password ) );
	}
}
