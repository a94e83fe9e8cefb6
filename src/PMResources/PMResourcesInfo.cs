/*
 * Holds a cache-on-demand flag and a tag-to-resource map, and writes or reads them as a line-based
 * text file. The layout is the flag as 1 or 0, the literal "version 2", the entry count, then four
 * lines per entry: tag, type as an integer, place as an integer, and path. Both methods catch
 * every exception, log it and return false.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace PMResources
{
    public class PMResourcesInfo
    {
        public bool cacheOnlyOnDemand;
        public Dictionary<string, PMResource> resources;


        /// <summary>
        /// Overwrites the file at path; with a null map only the flag and version lines are
        /// written.
        /// </summary>
        public bool Serialize(string path)
        {
            try
            {
                using (StreamWriter saveFile = new StreamWriter(path))
                {
                    saveFile.WriteLine((cacheOnlyOnDemand ? 1 : 0) + string.Empty);
                    saveFile.WriteLine("version 2");
                    if (resources != null)
                    {
                        saveFile.WriteLine(resources.Count + string.Empty);
                        foreach (var key in resources.Keys)
                        {
                            saveFile.WriteLine(key);
                            saveFile.WriteLine((int) (resources[key].type));
                            saveFile.WriteLine((int) (resources[key].place));
                            saveFile.WriteLine(resources[key].path);
                        }
                    }
                    saveFile.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
                return false;
            }
        }

        public bool DeserializeAndLoad(string path)
        {
            // Starts from an empty map on every call, so a failure part way through leaves only
            // the entries read so far.
            resources = new Dictionary<string, PMResource>();
            try
            {
                using (StreamReader loadFile = new StreamReader(path))
                {
                    string line = loadFile.ReadLine();
                    // Only a leading '1' means true; an empty file or an empty first line throws,
                    // and the call returns false.
                    if (line[0] == '1')
                    {
                        cacheOnlyOnDemand = true;
                    }
                    else
                    {
                        cacheOnlyOnDemand = false;
                    }
                    
                    line = loadFile.ReadLine();
                    // Any other second line is read as a file with no entries, and the call still
                    // returns true.
                    if (line == "version 2")
                    {
                        line = loadFile.ReadLine();
                        int count = int.Parse(line);
                        for (int i = 0; i != count; i++)
                        {
                            PMResource resource = new PMResource();
                            string tag = loadFile.ReadLine();
                            resource.type = (PMNResourceType) (int.Parse(loadFile.ReadLine()));
                            resource.place = (PMNResourcePlace) (int.Parse(loadFile.ReadLine()));
                            resource.path = loadFile.ReadLine();
                            // A repeated tag makes Add throw, so the load returns false.
                            resources.Add(tag, resource);
                        }
                    }
                    loadFile.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log("Exception during deserialize and load " + ex.Message);
                return false;
            }
        }
    }
}
