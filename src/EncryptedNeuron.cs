/*
 * Neuron that keeps one string only as AES ciphertext in memory. It uses a Rijndael object created
 * per neuron, whose key and IV the library generates at random, so only this instance can read the
 * data back. The constructor adds a "data" child, encrypts that child's text, clears it and sends
 * it setAlive false. Data is set and read either through the public methods or through
 * "setData"/"getData" messages. Each helper builds a temporary RijndaelManaged from the given key
 * and IV, streams through a CryptoStream, and clears that temporary object.
 */
using System.IO;
using System.Security.Cryptography;

public class EncryptedNeuron : DeepThought.Neuron
{
    /// <summary>
    /// Its key and IV exist only in this object and are passed to every encrypt and decrypt call.
    /// </summary>
    RijndaelManaged rijndael;
    
    /// <summary>
    /// With the default PKCS7 padding the length is the UTF-8 byte count rounded up to the next 16.
    /// For example, 5 bytes give 16 and 16 bytes give 32, and an empty string still gives 16, so
    /// the decrypt helper's empty-input check is never hit by this neuron's own output.
    /// </summary>
    byte[] encrypted;

    public EncryptedNeuron(DeepThought.Neuron parent, DeepThought.CreationParameters parameters) : base (parent, parameters)
    {
        rijndael = new RijndaelManaged();

        merge("<Neuron><Neuron name=\"data\" value=\"\" /></Neuron>");
        encrypted = encryptStringToBytes_AES(getNeuron("data").getValue().getText(),rijndael.Key, rijndael.IV);
        getNeuron("data").getValue().setText(string.Empty);
        getNeuron("data").message("<Neuron name=\"setAlive\" alive=\"false\" />");
    }

    public override void onMessage(DeepThought.Neuron messageItem, DeepThought.Neuron resultItem)
    {
        base.onMessage(messageItem,resultItem);

        if (messageItem.getName() == "setData")
        {
            encrypted = encryptStringToBytes_AES(messageItem.getChild("data").getValue().getText(),rijndael.Key, rijndael.IV);
        }
        else if (messageItem.getName() == "getData")
        {
            // Escaping stops quotes, ampersands and angle brackets in the decrypted text from
            // breaking the XML passed to merge.
            resultItem.merge("<Neuron><Neuron name=\"data\" value=\"" + System.Security.SecurityElement.Escape(decryptStringFromBytes_AES(encrypted,rijndael.Key, rijndael.IV)) + "\" /></Neuron>");
        }
    }

    public void setData(string data)
    {
        encrypted = encryptStringToBytes_AES(data,rijndael.Key, rijndael.IV);
    }

    public string getData()
    {
        return decryptStringFromBytes_AES(encrypted, rijndael.Key, rijndael.IV);
    }

    /// <summary>
    /// The argument checks throw before any crypto object is created. Closing the writer in the
    /// finally block flushes it through the CryptoStream, which writes the final padded block. Only
    /// after that is the buffer complete, which is why it is read after the finally block.
    /// </summary>
    static byte[] encryptStringToBytes_AES(string plainText, byte[] Key, byte[] IV)
    {
        // Check arguments.
        if (plainText == null)
            throw new System.ArgumentNullException("plainText");
        if (Key == null || Key.Length <= 0)
            throw new System.ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new System.ArgumentNullException("Key");
        byte[] encrypted;

        // Create an RijndaelManaged object
        // with the specified key and IV.
        MemoryStream memoryStream = null;
        CryptoStream cryptoStream = null;
        StreamWriter streamWriter = null;
        RijndaelManaged rijndaelManaged = null;

        try
        {
            rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Key = Key;
            rijndaelManaged.IV = IV;

            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV);

            // Create the streams used for encryption.
            memoryStream = new MemoryStream();

            cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            streamWriter = new StreamWriter(cryptoStream);
            {
                //Write all data to the stream.
                streamWriter.Write(plainText);
            }
        }
        finally
        {
            // Clean things up.

            // Close the streams.
            if (streamWriter != null)
                streamWriter.Close();
            if (cryptoStream != null)
                cryptoStream.Close();
            if (memoryStream != null)
                memoryStream.Close();

            if (rijndaelManaged != null)
                rijndaelManaged.Clear();

        }

        // MemoryStream.ToArray still works after the stream is closed, returning everything
        // written.
        encrypted = memoryStream.ToArray();

        // Return the encrypted text.
        return encrypted;

    }

    /// <summary>
    /// Reverses encryptStringToBytes_AES: only bytes produced with the same key and IV read back as
    /// the original text. The reader's default UTF-8 decoding matches the writer's encoding.
    /// </summary>
    static string decryptStringFromBytes_AES(byte[] cipherText, byte[] Key, byte[] IV)
    {
        // Check arguments.
        if (cipherText == null || cipherText.LongLength <= 0)
            throw new System.ArgumentNullException("cipherText");
        if (Key == null || Key.LongLength <= 0)
            throw new System.ArgumentNullException("Key");
        if (IV == null || IV.LongLength <= 0)
            throw new System.ArgumentNullException("Key");
        string text;

        // Create an RijndaelManaged object
        // with the specified key and IV.
        MemoryStream memoryStream = null;
        CryptoStream cryptoStream = null;
        StreamReader streamReader = null;
        RijndaelManaged rijndaelManaged = null;

        try
        {
            rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Key = Key;
            rijndaelManaged.IV = IV;

            // Create a decrytor to perform the stream transform.
            ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);

            // Create the streams used for decryption.
            memoryStream = new MemoryStream(cipherText);
            cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            streamReader = new StreamReader(cryptoStream);
            {
                // Read the decrypted bytes from the decrypting stream
                // and place them in a string.
                text = streamReader.ReadToEnd();
            }
        }
        finally
        {
            // Clean things up.

            // Close the streams.
            if (streamReader != null)
                streamReader.Close();
            if (cryptoStream != null)
                cryptoStream.Close();
            if (memoryStream != null)
                memoryStream.Close();

            if (rijndaelManaged != null)
                rijndaelManaged.Clear();

        }

        return text;

    }

}
