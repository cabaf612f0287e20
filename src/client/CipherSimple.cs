/*
 * Applies the same Rijndael and Base64 scheme as Cipher but in ECB mode, so no IV is used, and
 * adds background-thread variants. The static algorithm is created lazily; encrypt and decrypt
 * take an optional ICryptoTransform and otherwise create a new one from the shared algorithm.
 * encryptAsync and decryptAsync each start a highest-priority thread that runs the same steps,
 * writing progress, result and exception into the returned Async object and testing the
 * CancellableSignal between steps. Their callback runs on that worker thread and is skipped when
 * the signal is cancelled.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace com.quaretra.superstar.client
{
    public static class CipherSimple
    {
        /// <summary>
        /// Shared between the worker thread and the caller, who can poll Progress until it reaches
        /// 1. Result stays null after cancellation before it is set and after a decrypt failure;
        /// Except is set only by decryptAsync on failure.
        /// </summary>
        public sealed class Async
        {
            public CancellableSignal Signal;
            public float Progress;
            public Thread Thread;
            public string Result;
            public Exception Except;
        }
    
        static Rijndael cryptoAlg = null;

        public static void open()
        {
            cryptoAlg = Rijndael.Create();
            cryptoAlg.Mode = CipherMode.ECB;
            cryptoAlg.Padding = PaddingMode.PKCS7;
            cryptoAlg.BlockSize = 128;
            cryptoAlg.KeySize = 256;
            // ECB uses no IV, so with one key the same plaintext always gives the same Base64
            // output.
            cryptoAlg.Key = Encoding.UTF8.GetBytes(SystemBridgeCS.CopyStringManaged(121141, 64));
        }

        /// <summary>
        /// Only drops the reference; the next call that needs the algorithm runs open again.
        /// </summary>
        public static void close()
        {
            cryptoAlg = null;
        }

        /// <summary>
        /// Without a transform argument, a new encryptor is created from the shared algorithm for
        /// this call only.
        /// </summary>
        public static string encrypt(string data, ICryptoTransform transform = null)
        {
            if (null == cryptoAlg)
            {
                open();
            }

            byte[] encrypt;
            using (var mem = new MemoryStream())
            {
                if (null == transform)
                {
                    transform = createEncryptor();
                }
                using (var stream = new CryptoStream(mem, transform, CryptoStreamMode.Write))
                {
                    var encodeData = Encoding.UTF8.GetBytes(data);
                    stream.Write(encodeData, 0, encodeData.Length);
                }
                encrypt = mem.ToArray();
            }
            return Convert.ToBase64String(encrypt);
        }
        public static string decrypt(string data, ICryptoTransform transform = null)
        {
            if (null == cryptoAlg)
            {
                open();
            }

            // Malformed Base64 throws here, outside the try; only failures while decrypting are
            // logged and turned into a null result.
            var base64Data = Convert.FromBase64String(data);
            byte[] decrypt = null;
            try
            {
                using (var mem = new MemoryStream())
                {
                    if (null == transform)
                    {
                        transform = createDecryptor();
                    }
                    using (var stream = new CryptoStream(mem, transform, CryptoStreamMode.Write))
                    {
                        stream.Write(base64Data, 0, base64Data.Length);
                    }
                    decrypt = mem.ToArray();
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning(ex);
            }

            if (null != decrypt)
            {
                return Encoding.UTF8.GetString(decrypt);
            }
            return null;
        }

        /// <summary>
        /// Bundles the input, transform, callback and shared state into the single object
        /// Thread.Start passes, so the lambda reads only its argument.
        /// </summary>
        private sealed class Param
        {
            public string data;
            public ICryptoTransform transform;
            public Action<string, Exception> callback;

            public Async state;
        }

        public static Async encryptAsync(CancellableSignal signal, string data_, Action<string, Exception> callback = null)
        {
            if (null == cryptoAlg)
            {
                open();
            }

            var param = new Param();
            param.data = data_;
            // The transform is created here on the calling thread, so the worker uses its own
            // transform and never touches the shared algorithm.
            param.transform = createEncryptor();
            param.callback = callback;
            param.state = new Async();
            param.state.Signal = signal;
            param.state.Thread = new Thread(p =>
            {
                var p_ = (Param)p;
                byte[] encrypt;
                using (var mem = new MemoryStream())
                {
                    // Progress values 0.1 to 0.8 only mark step boundaries; every exit,
                    // cancellation included, sets 1, so a value of 1 means finished, not
                    // succeeded.
                    p_.state.Progress = 0.1f;
                    if (CancellableSignal.IsCanceled(p_.state.Signal))
                    {
                        p_.state.Progress = 1;
                        return;
                    }
                    using (var stream = new CryptoStream(mem, p_.transform, CryptoStreamMode.Write))
                    {
                        p_.state.Progress = 0.2f;
                        if (CancellableSignal.IsCanceled(p_.state.Signal))
                        {
                            p_.state.Progress = 1;
                            return;
                        }
                        var encodeData = Encoding.UTF8.GetBytes(p_.data);
                        p_.state.Progress = 0.4f;
                        if (CancellableSignal.IsCanceled(p_.state.Signal))
                        {
                            p_.state.Progress = 1;
                            return;
                        }
                        stream.Write(encodeData, 0, encodeData.Length);
                        p_.state.Progress = 0.6f;
                        if (CancellableSignal.IsCanceled(p_.state.Signal))
                        {
                            p_.state.Progress = 1;
                            return;
                        }
                    }
                    encrypt = mem.ToArray();
                    p_.state.Progress = 0.8f;
                    if (CancellableSignal.IsCanceled(p_.state.Signal))
                    {
                        p_.state.Progress = 1;
                        return;
                    }
                }
                // Result is stored before the last cancellation test, so a caller that cancels at
                // this point still finds it in Async.Result; only the callback is skipped.
                p_.state.Result = Convert.ToBase64String(encrypt);
                p_.state.Progress = 1;
                if (CancellableSignal.IsCanceled(p_.state.Signal))
                {
                    p_.state.Progress = 1;
                    return;
                }
                if (null != p_.callback)
                {
                    p_.callback(p_.state.Result, p_.state.Except);
                }
            });
            // Thread.Start hands param to the lambda as its object argument; the Async is returned
            // at once, before the work finishes.
            param.state.Thread.Priority = ThreadPriority.Highest;
            param.state.Thread.Start(param);
            return param.state;
        }
        public static Async decryptAsync(CancellableSignal signal, string data_, Action<string, Exception> callback = null)
        {
            if (null == cryptoAlg)
            {
                open();
            }

            var param = new Param();
            param.data = data_;
            param.transform = createDecryptor();
            param.callback = callback;
            param.state = new Async();
            param.state.Signal = signal;
            param.state.Thread = new Thread(p =>
            {
                var p_ = (Param)p;
                // Base64 decoding runs outside the try, so only failures from the decryption steps
                // are caught into Except.
                var base64Data = Convert.FromBase64String(p_.data);
                p_.state.Progress = 0.2f;
                if (CancellableSignal.IsCanceled(p_.state.Signal))
                {
                    p_.state.Progress = 1;
                    return;
                }
                byte[] decrypt = null;
                try
                {
                    using (var mem = new MemoryStream())
                    {
                        p_.state.Progress = 0.3f;
                        if (CancellableSignal.IsCanceled(p_.state.Signal))
                        {
                            p_.state.Progress = 1;
                            return;
                        }
                        using (var stream = new CryptoStream(mem, p_.transform, CryptoStreamMode.Write))
                        {
                            p_.state.Progress = 0.4f;
                            if (CancellableSignal.IsCanceled(p_.state.Signal))
                            {
                                p_.state.Progress = 1;
                                return;
                            }
                            stream.Write(base64Data, 0, base64Data.Length);
                            p_.state.Progress = 0.6f;
                            if (CancellableSignal.IsCanceled(p_.state.Signal))
                            {
                                p_.state.Progress = 1;
                                return;
                            }
                        }
                        decrypt = mem.ToArray();
                        p_.state.Progress = 0.8f;
                        if (CancellableSignal.IsCanceled(p_.state.Signal))
                        {
                            p_.state.Progress = 1;
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure Result stays null and, unless cancelled, the callback receives
                    // the exception.
                    p_.state.Except = ex;
                    p_.state.Progress = 1;
                    if (CancellableSignal.IsCanceled(p_.state.Signal))
                    {
                        p_.state.Progress = 1;
                        return;
                    }
                    if (null != p_.callback)
                    {
                        p_.callback(p_.state.Result, p_.state.Except);
                    }
                    return;
                }
                p_.state.Result = Encoding.UTF8.GetString(decrypt);
                p_.state.Progress = 1;
                if (CancellableSignal.IsCanceled(p_.state.Signal))
                {
                    p_.state.Progress = 1;
                    return;
                }
                if (null != p_.callback)
                {
                    p_.callback(p_.state.Result, p_.state.Except);
                }
            });
            param.state.Thread.Priority = ThreadPriority.Highest;
            param.state.Thread.Start(param);
            return param.state;
        }

        /// <summary>
        /// Each call returns a new transform from the shared algorithm; the async methods rely on
        /// this to give each worker its own.
        /// </summary>
        public static ICryptoTransform createEncryptor()
        {
            if (null == cryptoAlg)
            {
                open();
            }
            return cryptoAlg.CreateEncryptor();
        }
        public static ICryptoTransform createDecryptor()
        {
            if (null == cryptoAlg)
            {
                open();
            }
            return cryptoAlg.CreateDecryptor();
        }
    }
}
