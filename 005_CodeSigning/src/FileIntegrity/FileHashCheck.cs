/*
 * Checks a file against a stored SHA-512 digest. CheckFile hashes the file's full contents to hex
 * text and passes it, with the expected value, to the inherited comparison aU6geVQX4D.
 */
using b1potSTWXVDuZD6AOw;
using System;
using System.IO;
using System.Security.Cryptography;

namespace FileIntegrity
{
    internal class FileHashCheck : VerificationBase
    {
        string expectedHash;
        internal string GetExpectedHash()
        {
            return this.expectedHash;
        }

        private void SetExpectedHash(string value)
        {
            this.expectedHash = value;
        }

        internal FileHashCheck(int id, string first, string second, string third, string hash)
            : base(id, first, second, third)
        {
            this.SetExpectedHash(hash);
        }
        /// <summary>
        /// The expected hash stays null with this constructor.
        /// </summary>
        public FileHashCheck(string first, string second, string third)
            : base(first, second, third)
        {
        }
        
        string ComputeFileHash(string path)
        {
            string result = "";
            // The whole file is read into memory; a missing or locked file throws here.
            byte[] data = File.ReadAllBytes(path);
            using (SHA512 sHA = SHA512.Create())
            {
                // BitConverter yields dash-separated uppercase hex pairs for the 64 digest bytes;
                // the string from K5KyuKwqyI(9456) is removed from that text.
                result = BitConverter.ToString(sHA.ComputeHash(data)).Replace(kxNQZQryt0YCjZyj7wn.RAfFXiruVaXimaGofRj.K5KyuKwqyI(9456), "");
            }
            return result;
        }
        protected internal override bool CheckFile(string path)
        {
            string string3 = this.GetExpectedHash();
            string text = this.ComputeFileHash(path);
            return this.aU6geVQX4D(text, string3);
        }
        protected internal override void NIL1gXD4ue()
        {
        }
    }
}
