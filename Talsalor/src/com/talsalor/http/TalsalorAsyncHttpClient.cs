/*
 * An HttpClient subclass that holds a secret key id and key through private setters, plus a
 * generic helper that joins two arrays.
 */
using System.Collections.Generic;
using System.Net.Http;
using Talsalor.client;
using Cirrious.CrossCore;
using Talsalor.Services;
using com.talsalor.http.signature;
using com.talsalor.utils;
using Cirrious.MvvmCross.ViewModels;

namespace com.talsalor.http
{
    class TalsalorAsyncHttpClient : HttpClient
    {
        string secretKeyId, secretKey;

        /// <summary>
        /// Copies first and then second into a new array, so [1,2] and [3] give [1,2,3]; a null
        /// argument throws.
        /// </summary>
        public static T[] concat<T>(T[] first, T[] second)
        {
            T[] result = new T[first.Length + second.Length];
            first.CopyTo(result, 0);
            second.CopyTo(result, first.Length);
            return result;
        }

        void setSecretKeyId(string secretKeyId) {
            this.secretKeyId = secretKeyId;
        }

        void setSecretKey(string secretKey) {
            this.secretKey = secretKey;
        }
    }
}
