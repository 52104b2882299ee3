/*
 * Loads a configuration file that holds Base64 of UTF-8 XML, and reads values from the root
 * element's children, whose texts are Base64 again. The constructor checks that the file exists,
 * records its path in a static field shared by every instance, and parses it. The GetValue
 * overloads then return raw, decoded or salt-stripped text, where a salt is the decoded text of
 * another node whose length is cut from the end, the start or both. A failed lookup returns an
 * empty string instead of throwing.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Xml;
using System.Text;

namespace PELDERIX.Library.ToolKit
{
    public class EncodedXML
    {
        #region Instance variable
        /// <summary>
        /// Static, so each construction that passes the existence check overwrites it, and
        /// GetFilePath reports the last file loaded; EnDecrypt reads it this way.
        /// </summary>
        private static string _filePath;
        private XmlDocument _xmlDoc;
        #endregion

        #region Public method
        public static string GetFilePath()
        {
            return _filePath;
        }

        public static bool IsExist()
        {
            // Empty means no constructor has yet got past its existence check.
            if (string.IsNullOrEmpty(_filePath))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 載入設定檔
        /// </summary>
        /// <param name="fileName">設定檔檔名</param>
        public EncodedXML(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                    throw new FileNotFoundException("讀取檔案不存在: " + fileName);

                // The path is recorded before parsing, so it stays set even if decoding then
                // throws.
                _filePath = fileName;

                DecodeXMLFile(fileName);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Private method
        /// <summary>
        /// 取Xml檔案內容
        /// </summary>
        private void DecodeXMLFile(string fileName)
        {
            try
            {
                string base64Text = File.ReadAllText(fileName, System.Text.Encoding.UTF8);
                byte[] rawData = Convert.FromBase64String(base64Text);
                string realText = System.Text.Encoding.UTF8.GetString(rawData);

                _xmlDoc = new XmlDocument();
                // A null XmlResolver stops the parser from fetching external entities or DTDs.
                _xmlDoc.XmlResolver = null;
                _xmlDoc.LoadXml(realText);
            }
            catch (Exception)
            {
                // The document is cleared before rethrowing, so the exception reaches the
                // constructor's caller.
                _xmlDoc = null;
                throw;
            }
        }

        /// <summary>
        /// 轉碼節點
        /// </summary>
        private void DecodeXMLNode()
        {
            // Rewrites every child of the root in place with its Base64-decoded text; one bad
            // child throws partway, leaving the earlier ones decoded.
            if (_xmlDoc == null)
                return;

            XmlElement rootNode = _xmlDoc.DocumentElement;
            XmlNodeList childNodeList = rootNode.ChildNodes;

            foreach (XmlNode childNode in childNodeList)
            {
                string base64Text = childNode.InnerText;
                byte[] rawData = Convert.FromBase64String(base64Text);
                childNode.InnerText = System.Text.Encoding.UTF8.GetString(rawData);
            }
        }

        /// <summary>
        /// 取得XML節點路徑
        /// </summary>
        private string GetXmlPath(string nodeName)
        {
            // Builds an absolute XPath /root/name, so only direct children of the root are
            // matched.
            return string.Format("/{0}/{1}", _xmlDoc.DocumentElement.Name, nodeName);
        }

        /// <summary>
        /// Base64編碼
        /// </summary>
        private string GetEncodedString(string str)
        {
            byte[] rawData = System.Text.Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(rawData);
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 取Key
        /// </summary>
        public string GetKey(bool isEncoded)
        {
            // The key node's decoded text minus as many trailing characters as the decoded
            // trailing node has.
            return GetValue("key", "trailing", isEncoded);
        }

        /// <summary>
        /// 取IV
        /// </summary>
        public string GetIV(bool isEncoded)
        {
            // Same as GetKey for the IV node, sharing the same trailing salt node.
            return GetValue("IV", "trailing", isEncoded);
        }

        /// <summary>
        /// 取得指定節點內容
        /// </summary>
        /// <param name="targetName">字串工號</param>
        public string GetValue(string targetName)
        {
            try
            {
                // Without a loaded document every lookup gives an empty string.
                if (_xmlDoc == null)
                    return string.Empty;

                XmlNode rootNode = _xmlDoc.DocumentElement;
                // Returns the node's raw, still-encoded text; a missing node ends in the catch and
                // yields an empty string.
                return rootNode.SelectNodes(GetXmlPath(targetName))[0].InnerText;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得指定節點內容(節點內容原始沒轉碼)
        /// </summary>
        /// <param name="targetName">字串工號</param>
        public string GetValue(string targetName, bool isEncoded)
        {
            try
            {
                if (_xmlDoc == null)
                    return string.Empty;

                XmlNode rootNode = _xmlDoc.DocumentElement;
                string targetEncodedText = string.Empty;

                if (isEncoded)
                    targetEncodedText = rootNode.SelectNodes(GetXmlPath(targetName))[0].InnerText;
                else
                {
                    // Decodes the stored Base64 into UTF-8 text; invalid Base64 also ends in the
                    // empty-string catch.
                    string base64Text = rootNode.SelectNodes(GetXmlPath(targetName))[0].InnerText;
                    byte[] rawData = Convert.FromBase64String(base64Text);
                    targetEncodedText = System.Text.Encoding.UTF8.GetString(rawData);
                }

                return targetEncodedText;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得指定節點內容(節點最後一部為鹽加密字串)
        /// </summary>
        /// <param name="targetName">字串工號</param>
        public string GetValue(string targetName, string saltName)
        {
            try
            {
                if (_xmlDoc == null)
                    return string.Empty;

                string targetEncodedText = string.Empty;
                string saltEncodedText = string.Empty;
                string confidentData = string.Empty;

                targetEncodedText = GetValue(targetName, false);
                saltEncodedText = GetValue(saltName, false);
                // The salt is removed by length only: decoded target abcdefXYZ with decoded salt
                // XYZ leaves abcdef, and the cut characters are not compared with the salt. A salt
                // longer than the target makes Substring throw, giving an empty string.
                confidentData = targetEncodedText.Substring(0, targetEncodedText.Length - saltEncodedText.Length);

                // This overload always re-encodes the result as Base64.
                return GetEncodedString(confidentData);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得指定節點內容(節點最後一部為鹽加密字串)
        /// </summary>
        /// <param name="targetName">字串工號</param>
        public string GetValue(string targetName, string saltName, bool isEncoded)
        {
            try
            {
                if (_xmlDoc == null)
                    return string.Empty;

                string targetEncodedText = string.Empty;
                string saltEncodedText = string.Empty;
                string confidentData = string.Empty;

                targetEncodedText = GetValue(targetName, false);
                saltEncodedText = GetValue(saltName, false);
                confidentData = targetEncodedText.Substring(0, targetEncodedText.Length - saltEncodedText.Length);

                // Here isEncoded picks the output: true re-encodes as Base64, false returns the
                // plain stripped text.
                if (isEncoded)
                    return GetEncodedString(confidentData);
                else
                    return confidentData;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得指定節點內容(節點有兩端鹽加密字串)
        /// </summary>
        /// <param name="targetName">字串工號</param>
        public string GetValue(string targetName, string leadingSaltName, string trailingSaltName)
        {
            try
            {
                if (_xmlDoc == null)
                    return string.Empty;

                XmlNode rootNode = _xmlDoc.DocumentElement;
                string targetEncodedText = rootNode.SelectNodes(targetName)[0].InnerText;
                string leadingSaltEncodedText = rootNode.SelectNodes(leadingSaltName)[0].InnerText;
                string trailingSaltEncodedText = rootNode.SelectNodes(trailingSaltName)[0].InnerText;
                string noneleadingData = targetEncodedText.Substring(leadingSaltEncodedText.Length);
                string confidentData = string.Empty;

                targetEncodedText = GetValue(targetName, false);
                leadingSaltEncodedText = GetValue(leadingSaltName, false);
                trailingSaltEncodedText = GetValue(trailingSaltName, false);
                // Cuts the leading salt's length from the front and the trailing salt's length
                // from the back: decoded AAdataZZZ with salts AA and ZZZ leaves data.
                noneleadingData = targetEncodedText.Substring(leadingSaltEncodedText.Length);
                confidentData = noneleadingData.Substring(0, noneleadingData.Length - trailingSaltEncodedText.Length);

                return GetEncodedString(confidentData);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得指定節點內容(節點有兩端鹽加密字串)
        /// </summary>
        /// <param name="targetName">字串工號</param>
        public string GetValue(string targetName, string leadingSaltName, string trailingSaltName, bool isEncoded)
        {
            try
            {
                if (_xmlDoc == null)
                    return string.Empty;

                XmlNode rootNode = _xmlDoc.DocumentElement;
                string targetEncodedText = rootNode.SelectNodes(targetName)[0].InnerText;
                string leadingSaltEncodedText = rootNode.SelectNodes(leadingSaltName)[0].InnerText;
                string trailingSaltEncodedText = rootNode.SelectNodes(trailingSaltName)[0].InnerText;
                string noneleadingData = targetEncodedText.Substring(leadingSaltEncodedText.Length);
                string confidentData = string.Empty;

                targetEncodedText = GetValue(targetName, false);
                leadingSaltEncodedText = GetValue(leadingSaltName, false);
                trailingSaltEncodedText = GetValue(trailingSaltName, false);
                noneleadingData = targetEncodedText.Substring(leadingSaltEncodedText.Length);
                confidentData = noneleadingData.Substring(0, noneleadingData.Length - trailingSaltEncodedText.Length);

                // Same stripping as the overload above; isEncoded picks Base64 or plain output.
                if (isEncoded)
                    return GetEncodedString(confidentData);
                else
                    return confidentData;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
