/*
 * Activates a licence online: CreateCryptedLicenseString joins the product id, the licence and
 * this installation's identifier with a table-stored separator, encrypts the result with TripleDES
 * and Base64-encodes it. ActivateOnline URL-encodes that token, sends it inside the activation URL
 * and interprets the server's reply. A reply that starts with the accepted prefix carries a Base64
 * TripleDES payload. That payload is decrypted with a second key and IV and split on the same
 * separator into the two values passed to LicenseState.StoreProductRegistration. The main form is
 * disabled with a wait cursor for the whole call and restored in a finally block whatever the
 * outcome.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Web;
using System.Net;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BatchEditOfficeProperties;
using frmWellaro = BatchEditOfficeProperties.frmAdeia;

namespace Core
{
    class ActivationService
    {
        public ActivationService()
        { }

        /// <summary>
        /// Builds the outgoing token: with separator S, product id P, licence L and identifier I,
        /// the plaintext is P S L S I. Key and IV are the ASCII bytes of table strings, so
        /// TripleDES throws unless the key is 16 or 24 bytes long and the IV 8 bytes.
        /// </summary>
        private static String CreateCryptedLicenseString(String sLicense)
        {
            String sINN = LicenseState.Handle.GetInstallationIdentifier();
            String cryptedValue = TextLinks.ProductId;
            String sSeparator = StringTable.ReadString(38963);
            String sPartToSign = cryptedValue + sSeparator + sLicense + sSeparator + sINN;

            String sFinalString = "";

            try
            {
                string toEncrypt = sPartToSign;


                byte[] Key = System.Text.Encoding.ASCII.GetBytes(StringTable.ReadString(32932));
                byte[] Vector = System.Text.Encoding.ASCII.GetBytes(StringTable.ReadString(32981));
                byte[] toEncryptArray = System.Text.Encoding.ASCII.GetBytes(toEncrypt);

                byte[] cryptedLicense = new byte[0];

                TripleDES tdes = TripleDES.Create();
                tdes.IV = Vector;
                tdes.Key = Key;
                tdes.Mode = CipherMode.CBC;
                // Zeros padding fills the plaintext up to a multiple of 8 bytes, so a 21-byte
                // plaintext yields 24 cipher bytes and a 32-character Base64 string.
                tdes.Padding = PaddingMode.Zeros;

                ICryptoTransform cTransform = tdes.CreateEncryptor();
                cryptedLicense = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);


                sFinalString = Convert.ToBase64String(cryptedLicense);

                return sFinalString;

            }
            catch (Exception e)
            {
                // Any failure is rethrown; ActivateOnline does not catch it, so it leaves that
                // method through its finally block.
                throw e;
            }
        }

        /// <summary>
        /// Returns true only when the reply starts with the accepted prefix, its payload decodes,
        /// decrypts and splits, and the registration is stored. A recognised refusal or an empty
        /// reply shows a message and returns false, and any other reply returns false without a
        /// message.
        /// </summary>
        public static bool ActivateOnline(String licence)
        {
            try
            {
                frmWellaro.Instance.Cursor = Cursors.WaitCursor;
                frmWellaro.Instance.Enabled = false;

                String sCryptedString = CreateCryptedLicenseString(licence);
                // Base64 output can contain '+', '/' and '=', which have their own meaning inside
                // a URL, so the token is URL-encoded before it is inserted.
                sCryptedString = HttpUtility.UrlEncode(sCryptedString);

                String response = "";

                // Create the web request
                try
                {
                    // The token sits between two table strings in the URL, and this same full URL
                    // string is also written as the request body.
                    String cryptedData = TextLinks.ActivationUrl + StringTable.ReadString(38980) + sCryptedString + StringTable.ReadString(39005);

                    Uri address = new Uri(cryptedData);
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(cryptedData);

                    request.Method = StringTable.ReadString(31880);
                    request.ContentType = StringTable.ReadString(31889);
                    byte[] bytes = null;

                    bytes = Encoding.ASCII.GetBytes(cryptedData);

                    // HttpWebRequest requires ContentLength to be set before GetRequestStream is
                    // called.
                    request.ContentLength = bytes.Length;

                    Stream stream = request.GetRequestStream();
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();

                    WebResponse webResponse = request.GetResponse();
                    Stream stream2 = webResponse.GetResponseStream();

                    // The three one-second pauses add about three seconds to every successful
                    // exchange.
                    System.Threading.Thread.Sleep(1000);
                    StreamReader streamReader = new StreamReader(stream2);
                    response = streamReader.ReadToEnd();

                    System.Threading.Thread.Sleep(1000);
                    streamReader.Close();
                    stream2.Close();
                    webResponse.Close();

                    System.Threading.Thread.Sleep(1000);


                }
                catch (Exception)
                {
                    // Any network or reading failure is replaced by one generic exception carrying
                    // a table message, and the original error is discarded.
                    throw new Exception(StringTable.ReadString(39016));
                }


                // Both sides are upper-cased, so this match ignores case.
                if (response.ToUpper() == StringTable.ReadString(39160).ToUpper())
                {
                    frmWellaro.Instance.Cursor = null;
                    frmWellaro.Instance.Enabled = true;


                    TextLinks.ShowMessage(StringTable.ReadString(39201));

                    return false;
                }
                else if (response.Trim() == String.Empty)
                {
                    TextLinks.ShowMessage(StringTable.ReadString(39391));
                    return false;
                }
                else if (response.ToUpper().StartsWith(StringTable.ReadString(39444)))
                {

                    // The payload is cut from the original reply, not the upper-cased one, so the
                    // Base64 letters keep their case. The extra 1 skips the single character that
                    // follows the prefix.
                    string context = response.Substring(StringTable.ReadString(39444).Length + 1);

                    byte[] bytes2;

                    try
                    {
                        bytes2 = Convert.FromBase64String(context);
                        context = Encoding.ASCII.GetString(bytes2);

                        string toDecrypt = context;

                        // Decryption uses its own key and IV, separate from those used to build
                        // the outgoing token.
                        byte[] Key = System.Text.Encoding.ASCII.GetBytes(StringTable.ReadString(39459));
                        byte[] Vector = System.Text.Encoding.ASCII.GetBytes(StringTable.ReadString(39508));
                        byte[] toDecryptArray = bytes2;

                        byte[] cryptedLicense = new byte[0];

                        TripleDES tdes = TripleDES.Create();
                        tdes.IV = Vector;
                        tdes.Key = Key;
                        tdes.Mode = CipherMode.CBC;
                        tdes.Padding = PaddingMode.Zeros;

                        ICryptoTransform cTransform = tdes.CreateDecryptor();
                        cryptedLicense = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

                        context = Encoding.ASCII.GetString(cryptedLicense);

                    }
                    catch (Exception)
                    {
                        // Malformed Base64 or a failed decryption becomes a single exception whose
                        // message joins a resource text and a table string.
                        throw new Exception(String.Concat(StringDecoder.GetResourceSetText(StringTable.ReadString(39525)), StringTable.ReadString(39552)));
                    }


                    // The payload must contain at least one separator; otherwise reading split[1]
                    // throws and the exception leaves the method.
                    String[] split = context.Split(new string[] { StringTable.ReadString(38963) }, StringSplitOptions.None);

                    Boolean success = LicenseState.StoreProductRegistration(licence, split[0], split[1]);

                    if (!success)
                    {
                        frmWellaro.Instance.Cursor = null;
                        frmWellaro.Instance.Enabled = true;

                        TextLinks.ShowMessage(StringTable.ReadString(39575));
                        return false;
                    }

                    frmWellaro.Instance.Cursor = null;
                    frmWellaro.Instance.Enabled = true;
                    
                    TextLinks.ShowMessage(StringTable.ReadString(39650));

                    // The licensed flag is set only after the registration was stored
                    // successfully.
                    LicenseState.LicensedVersion = true;

                    return true;
                }

                return false;
            }
            finally
            {
                // Runs on every exit, including exceptions and the empty-reply branch, which does
                // not restore the form itself.
                frmWellaro.Instance.Cursor = null;
                frmWellaro.Instance.Enabled = true;
            }
        }

    }
}
