/*
 * Provides JSON-to-UTF-8 serialization, MD5 hashing, CLZF2 compression, and file and directory
 * work confined to Application.persistentDataPath. Paths pass through ToDiskPath before any disk
 * access. The asynchronous save, load, delete, compress and decompress calls hand a private
 * DoWorkEventArgs handler and one argument to QJThreadHelper.StartTask. The save, load, compress
 * and decompress handlers unpack eventArg.Argument, do the work, and store a
 * QJThreadHelper.Response with Succeed, Canceled or Error in eventArg.Result. Their success
 * lambdas either cast the object they receive to byte[] or ignore it, as saving does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib;

namespace FENVALIX.Common
{
    public static class FileUtility
    {
        /// <summary>
        /// Chunk size in bytes for the streamed save and load loops; a 20000-byte payload is copied
        /// in three reads of 8192, 8192 and 3616 bytes.
        /// </summary>
        const int COPY_SIZE = 8192;

        /// <summary>
        /// Converts obj to JSON with Newtonsoft and encodes it as UTF-8; any exception during
        /// serialization or encoding returns null instead of propagating.
        /// </summary>
        public static byte[] Serialize<T>(T obj)
        {
            byte[] serializedBytes = null;

            try
            {
                serializedBytes = StringToBytes(JsonConvert.SerializeObject(obj));
            }
            catch
            {
                return null;
            }

            return serializedBytes;
        }

        /// <summary>
        /// Decodes bytes as UTF-8 and parses the JSON into T; a failed decode or parse, null bytes
        /// included, returns null, which the class constraint allows.
        /// </summary>
        public static T Deserialize<T>(byte[] bytes) where T : class
        {
            T obj = null;

            try
            {
                obj = JsonConvert.DeserializeObject<T>(BytesToString(bytes));
            }
            catch
            {
                return obj;
            }

            return obj;
        }

        public static byte[] StringToBytes(string str)
        {
            return System.Text.Encoding.UTF8.GetBytes(str);
        }

        public static string BytesToString(byte[] bytes)
        {
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of str with MD5 and formats the 16-byte digest with
        /// BitConverter.ToString, which gives upper-case hex pairs joined by hyphens, 47 characters
        /// in all.
        /// </summary>
        public static string GetMD5(string str)
        {
            UTF8Encoding utf8Encoding = new UTF8Encoding();
            byte[] bInput = utf8Encoding.GetBytes(str);
            byte[] bMd5 = new MD5CryptoServiceProvider().ComputeHash(bInput);

            return BitConverter.ToString(bMd5);
        }

        /// <summary>
        /// Paths are under persistentDataPath; a leading '/' or '\' only separates ("/cache/a" is
        /// persistentDataPath/cache/a).
        /// </summary>
        static string ToDiskPath(string path)
        {
            // A path that already starts with persistentDataPath comes back unchanged, so
            // resolving an already resolved path again does not nest it twice.
            return path.StartsWith(Application.persistentDataPath) ? path : Path.Combine(Application.persistentDataPath, path.TrimStart('/', '\\'));
        }

        /// <summary>
        /// Save data to file at the requested path with a background thread
        /// </summary>
        /// <param name="path"></param>
        /// <param name="data"></param>
        /// <param name="onDone"></param>
        /// <param name="onError"></param>
        /// <param name="onProgress"></param>
        public static void SaveToDisk(string path, byte[] data, Action onDone, Action<Exception> onError = null, Action<int> onProgress = null)
        {
            // Resolve on the calling thread so the worker receives a full path.
            string filePath = ToDiskPath(path);
            // The worker takes a single argument, so path and data travel as one list;
            // BackgroundSaveToDisk reads the path from index 0 and the data from index 1.
            List<object> list = new List<object>() { filePath, data };

            QJThreadHelper.StartTask(BackgroundSaveToDisk,
            list,
            (obj) =>
            {
                // The result object is ignored; completion alone signals that the save succeeded.
                onDone?.Invoke();
            },
            onError, onProgress);
        }

        /// <summary>
        /// Runs on the worker. It streams content into a file inside a fresh temp_&lt;guid&gt;
        /// folder next to the target and only then replaces the target, so an existing file is
        /// deleted only after the new copy has been fully written.
        /// </summary>
        private static void BackgroundSaveToDisk(object sender, DoWorkEventArgs eventArg)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            string filePath = string.Empty;
            byte[] content = null;

            try
            {
                // A null or too-short argument list throws here and becomes an Error response
                // before any directory is created.
                List<object> args = eventArg.Argument as List<object>;
                filePath = args[0] as string;
                content = args[1] as byte[];
            }
            catch (Exception e)
            {
                Debug.LogError("Saving File Error: " + e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e.Message);
                return;
            }

            var fileName = Path.GetFileName(filePath);

            // A new GUID on every call keeps concurrent saves into the same directory from sharing
            // a temp folder.
            var directoryName = Path.GetDirectoryName(filePath) + "/temp_" + System.Guid.NewGuid();
            var tempFilePath = directoryName + "/" + fileName;

            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            try
            {
                lock (content)
                {
                    int current = COPY_SIZE;
                    byte[] dataToWrite = new byte[current];

                    using (MemoryStream inputStream = new MemoryStream(content))
                    {
                        using (FileStream outputStream = File.Create(tempFilePath))
                        {
                            int currentProgress = 0;

                            while (true)
                            {
                                current = inputStream.Read(dataToWrite, 0, dataToWrite.Length);
                                // An empty content array stops here on the first read, which gives
                                // an empty file and no progress report.
                                if (current <= 0) break;

                                outputStream.Write(dataToWrite, 0, current);

                                if (worker.WorkerReportsProgress)
                                {
                                    // Percent of content copied so far: after the second 8192-byte
                                    // chunk of a 20000-byte array, 16384 * 100 / 20000 = 81.92,
                                    // truncated to 81.
                                    int progress = (int)((float)inputStream.Position * 100 / content.Length);
                                    // Progress is reported only when the whole percent changes;
                                    // because currentProgress starts at 0, a 0% value is never
                                    // sent.
                                    if (progress != currentProgress)
                                    {
                                        currentProgress = progress;
                                        worker.ReportProgress(progress);
                                    }
                                }

                                // Cancellation is checked after each written chunk; the exception
                                // thrown here is caught below and becomes a Canceled response.
                                if (worker.CancellationPending)
                                {
                                    outputStream.Close();
                                    inputStream.Close();

                                    throw new OperationCanceledException("Operation Canceled");
                                }
                            }

                            outputStream.Close();
                        }

                        inputStream.Close();
                    }
                }

                // Only at this point is the old file removed and the temp file moved onto the
                // target path.
                if (File.Exists(filePath))
                    File.Delete(filePath);

                File.Move(tempFilePath, filePath);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Succeed);
            }
            catch (OperationCanceledException oe)
            {
                Debug.LogErrorFormat("Saving File canceled for: {0}\nError Message: {1}\n", filePath, oe.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Canceled, oe);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Saving File Error for: {0}\nError Message: {1}\n", filePath, e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e);
            }
            finally
            {
                // The temp folder is removed only when it holds no files, as is the case once the
                // move has succeeded.
                if (!string.IsNullOrEmpty(directoryName) && Directory.Exists(directoryName) && Directory.GetFiles(directoryName).Length == 0)
                    Directory.Delete(directoryName, true);
            }
        }

        /// <summary>
        /// Checks for the file on the calling thread. A missing file calls onError synchronously
        /// with a FileNotFoundException naming the unresolved path, and no task is started.
        /// </summary>
        public static void LoadFromDisk(string path, Action<byte[]> onDone, Action<Exception> onError = null, Action<int> onProgress = null)
        {
            string filePath = ToDiskPath(path);

            if (!File.Exists(filePath))
            {
                onError?.Invoke(new FileNotFoundException("File not found", path));
                return;
            }

            // onDone is invoked without a null check, so callers must supply it; it receives the
            // worker's object cast to byte[].
            QJThreadHelper.StartTask(BackgroundReadFromDisk,
                filePath,
                (obj) => { onDone(obj as byte[]); },
                onError, onProgress);
        }

        /// <summary>
        /// Runs on the worker: reads the whole file into one byte array, copying in COPY_SIZE
        /// chunks with the same progress percent and cancellation check as the save loop.
        /// </summary>
        private static void BackgroundReadFromDisk(object sender, DoWorkEventArgs eventArg)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            string filePath = string.Empty;
            byte[] content = null;

            try
            {
                filePath = eventArg.Argument as string;
            }
            catch (Exception e)
            {
                Debug.LogError("Saving File Error: " + e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e.Message);
                return;
            }

            try
            {
                using (FileStream inputStream = File.OpenRead(filePath))
                {
                    // The array is allocated at the file's length before reading, and the
                    // MemoryStream wraps it without growing, so the loop fills it exactly.
                    content = new byte[inputStream.Length];

                    int current = COPY_SIZE;
                    byte[] dataToWrite = new byte[current];

                    using (MemoryStream outputStream = new MemoryStream(content, true))
                    {
                        int currentProgress = 0;
                        while (true)
                        {
                            current = inputStream.Read(dataToWrite, 0, dataToWrite.Length);
                            if (current <= 0) break;
                            outputStream.Write(dataToWrite, 0, current);

                            if (worker.WorkerReportsProgress)
                            {
                                int progress = (int)((float)inputStream.Position * 100 / content.Length);
                                if (progress != currentProgress)
                                {
                                    currentProgress = progress;
                                    worker.ReportProgress(progress);
                                }
                            }

                            if (worker.CancellationPending)
                            {
                                inputStream.Close();
                                outputStream.Close();

                                throw new OperationCanceledException("Operation Canceled");
                            }
                        }

                        outputStream.Close();
                    }

                    inputStream.Close();
                }

                // The filled array is the Succeed payload that LoadFromDisk's lambda casts back to
                // byte[].
                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Succeed, content);
            }
            catch (OperationCanceledException oe)
            {
                Debug.LogErrorFormat("Saving File canceled for: {0}\nError Message: {1}\n", filePath, oe.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Canceled, oe);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Saving File Error for: {0}\nError Message: {1}\n", filePath, e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e);
            }
        }

        /// <summary>
        /// Resolves the path and returns quietly when the directory does not exist. Otherwise
        /// deletion runs on a worker with no completion callback, so the caller gets no notice when
        /// it finishes.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            path = ToDiskPath(path);

            if (!Directory.Exists(path))
                return;

            QJThreadHelper.StartTask(BackgroundDeleteDirectory, path, null);
        }

        private static void BackgroundDeleteDirectory(object sender, DoWorkEventArgs eventArg)
        {
            string directory = string.Empty;

            try
            {
                directory = eventArg.Argument as string;
            }
            catch (Exception e)
            {
                Debug.LogError("Delete Directory Error: " + e.Message);
                return;
            }

            // The recursive delete removes all files and subfolders; exceptions from it are not
            // caught in this method, and no Response is set.
            Directory.Delete(directory, true);
        }

        //Compression
        public static byte[] Compress(string dataString)
        {
            // The synchronous overloads encode strings as UTF-8 and pass the bytes straight to
            // CLZF2.
            return Compress(StringToBytes(dataString));
        }

        public static byte[] Compress(byte[] data)
        {
            return CLZF2.Compress(data);
        }


        /// <summary>
        /// UTF-8 encoding happens on the calling thread; only the compression runs on the worker.
        /// </summary>
        public static void Compress(string dataString, Action<byte[]> onDone, Action<Exception> onError = null)
        {
            Compress(StringToBytes(dataString), onDone, onError);
        }

        /// <summary>
        /// onDone is called without a null check and receives the worker's object cast to byte[].
        /// </summary>
        public static void Compress(byte[] data, Action<byte[]> onDone, Action<Exception> onError = null)
        {
            QJThreadHelper.StartTask(BackgroundCompress,
            data,
            (obj) =>
            {
                onDone(obj as byte[]);
            },
            onError);
        }

        /// <summary>
        /// Compresses while holding a lock on the input array, so other workers locking the same
        /// array wait. A null argument fails at the lock and is reported as Error, and the
        /// compressed bytes become the Succeed payload.
        /// </summary>
        private static void BackgroundCompress(object sender, DoWorkEventArgs eventArg)
        {
            byte[] data = null;

            try
            {
                data = eventArg.Argument as byte[];
            }
            catch (Exception e)
            {
                Debug.LogError("Compression Error: " + e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e.Message);
                return;
            }

            try
            {
                lock (data)
                {
                    byte[] compressedData = CLZF2.Compress(data);

                    eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Succeed, compressedData);
                }
            }
            catch (OperationCanceledException oe)
            {
                Debug.LogErrorFormat("Compression canceled\nError Message: {0}\n", oe.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Canceled, oe);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Compression Error\nError Message: {0}\n", e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e);
            }
        }

        public static byte[] Decompress(byte[] data)
        {
            return CLZF2.Decompress(data);
        }

        /// <summary>
        /// Synchronous decompression followed by UTF-8 decoding.
        /// </summary>
        public static string DecompressToString(byte[] data)
        {
            return BytesToString(CLZF2.Decompress(data));
        }

        public static void Decompress(byte[] data, Action<byte[]> onDone, Action<Exception> onError = null)
        {
            QJThreadHelper.StartTask(BackgroundDecompress,
            data,
            (obj) =>
            {
                onDone(obj as byte[]);
            },
            onError);
        }

        /// <summary>
        /// Chains the asynchronous Decompress with UTF-8 decoding inside its callback. Unlike the
        /// byte overload, a null onDone is tolerated here, and onError receives failures from
        /// decompression.
        /// </summary>
        public static void DecompressToString(byte[] data, Action<string> onDone, Action<Exception> onError = null)
        {
            Decompress(data, (decompressedData) =>
            {
                onDone?.Invoke(BytesToString(decompressedData));
            }, onError);
        }

        /// <summary>
        /// Works like BackgroundCompress: it decompresses while holding a lock on the input array
        /// and returns the result as the Succeed payload.
        /// </summary>
        private static void BackgroundDecompress(object sender, DoWorkEventArgs eventArg)
        {
            byte[] data = null;

            try
            {
                data = eventArg.Argument as byte[];
            }
            catch (Exception e)
            {
                Debug.LogError("Compression Error: " + e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e.Message);
                return;
            }

            try
            {
                lock (data)
                {
                    byte[] deCompressedData = CLZF2.Decompress(data);

                    eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Succeed, deCompressedData);
                }
            }
            catch (OperationCanceledException oe)
            {
                Debug.LogErrorFormat("Compression canceled\nError Message: {0}\n", oe.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Canceled, oe);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("Compression Error\nError Message: {0}\n", e.Message);

                eventArg.Result = new QJThreadHelper.Response(QJThreadHelper.ResultCode.Error, e);
            }
        }
    }
}
