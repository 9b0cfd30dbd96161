/*
 * Finds embedded manifest resources by a digest of their content rather than by resource name, and
 * hands back an in-memory copy of the bytes. Load walks the given assemblies in order and lazily
 * creates one AssemblyResources per assembly in a shared static map. Each AssemblyResources hashes
 * all of its resources once, on first use, to build a digest-to-name table, then caches the bytes
 * of each resource it is asked for. Every call returns a new MemoryStream, so callers may read,
 * seek or dispose it without touching the cache.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace Zalvitec
{
    public class SafeEmbeddedResourceLoader
    {
        /// <summary>
        /// Shared by all threads and guarded by locking the dictionary itself; entries are never
        /// removed, so each assembly's index and byte cache live for the rest of the process.
        /// </summary>
        private static Dictionary<Assembly, AssemblyResources> resourceMap = new Dictionary<Assembly, AssemblyResources>();

        /// <summary>
        /// The digest must be lowercase, because the index keys are lowercased when built. The
        /// first assembly in argument order that holds it wins. A null element throws
        /// ArgumentNullException from the AssemblyResources constructor, and an empty array goes
        /// straight to the not-found exception.
        /// </summary>
        public static Stream Load(string digest, params Assembly[] assembliesToSearch)
        {
            foreach (Assembly assembly in assembliesToSearch)
            {
                AssemblyResources assemblyResources;

                lock (resourceMap)
                    if (!resourceMap.TryGetValue(assembly, out assemblyResources))
                    {
                        assemblyResources = new AssemblyResources(assembly);
                        resourceMap[assembly] = assemblyResources;
                    }

                // Contains and GetStream run outside the map lock; each AssemblyResources does its
                // own locking.
                if (assemblyResources.Contains(digest))
                    return assemblyResources.GetStream(digest);
            }

            throw new EmbeddedResourceNotFoundException();
        }

        public static Stream Load(string sha1sum)
        {
            try
            {
                // Any failure here is caught and the search is retried over every loaded assembly.
                // That covers a null assembly raising ArgumentNullException as well as no match
                // raising EmbeddedResourceNotFoundException.
                return Load(sha1sum, Assembly.GetCallingAssembly(), Assembly.GetEntryAssembly(), Assembly.GetExecutingAssembly());
            }
            catch
            {
                return Load(sha1sum, AppDomain.CurrentDomain.GetAssemblies());
            }
        }

        #region AssemblyResources

        /// <summary>
        /// Per-assembly index from content digest to resource name, plus a cache of the resource
        /// bytes already read.
        /// </summary>
        private class AssemblyResources
        {
            private readonly Assembly assembly;
            /// <summary>
            /// Identical resources produce the same digest, so the later name overwrites the
            /// earlier one; the bytes are the same either way.
            /// </summary>
            private readonly Dictionary<string, string> digest2path;
            /// <summary>
            /// The cached streams are never returned to callers directly; GetStream copies them
            /// instead.
            /// </summary>
            private readonly Dictionary<string, MemoryStream> streamCache;
            private bool isInitialized;

            public AssemblyResources(Assembly assembly)
            {
                if (assembly == null) throw new ArgumentNullException("assembly");
                this.assembly = assembly;
                this.digest2path = new Dictionary<string, string>();
                this.streamCache = new Dictionary<string, MemoryStream>();
                this.isInitialized = false;
            }

            /// <summary>
            /// Checks and sets the flag only while holding the assembly lock, so the resources are
            /// hashed at most once even when threads race.
            /// </summary>
            private void Initialize()
            {
                lock (assembly)
                    if (!isInitialized)
                    {
                        try
                        {
                            foreach (string resourceName in assembly.GetManifestResourceNames())
                            {
                                using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
                                {
                                    // Lowercasing makes the keys case-stable, which is why lookups
                                    // must pass a lowercase digest.
                                    string digest = Cryptography.Hash.Compute(resourceStream).ToLower();

                                    digest2path[digest] = resourceName;
                                }
                            }
                        }
                        catch (NotSupportedException ex)
                        {
                            System.Diagnostics.Debug.WriteLine("NotSupportedException" + ex.Message + ex.StackTrace);
                            //Not Managed Assembly
                        }
                        // This is set even after a NotSupportedException, so the assembly is not
                        // rescanned and its index stays empty or partial.
                        isInitialized = true;
                    }
            }

            public bool Contains(string digest)
            {
                Initialize();

                return digest2path.ContainsKey(digest);
            }

            /// <summary>
            /// Precondition: Contains(digest) returned true; otherwise the digest2path lookup
            /// throws KeyNotFoundException.
            /// </summary>
            public Stream GetStream(string digest)
            {
                Initialize();

                MemoryStream resourceStreamCache;

                lock (streamCache)
                    if (!streamCache.TryGetValue(digest, out resourceStreamCache))
                    {
                        resourceStreamCache = new MemoryStream();

                        using (Stream resourceStream = assembly.GetManifestResourceStream(digest2path[digest]))
                        {
                            // Copies the resource in 32 KB chunks until Read returns 0, which
                            // loads the whole resource into memory.
                            int bufferLength = 32768;
                            byte[] buffer = new byte[bufferLength];
                            int bytesRead;

                            while ((bytesRead = resourceStream.Read(buffer, 0, bufferLength)) > 0)
                                resourceStreamCache.Write(buffer, 0, bytesRead);
                        }

                        streamCache[digest] = resourceStreamCache;
                    }

                resourceStreamCache.Position = 0;

                // ToArray copies the whole buffer regardless of Position, so each caller gets an
                // independent stream starting at 0.
                return new MemoryStream(resourceStreamCache.ToArray());
            }
        }

        #endregion
    }

    
}
