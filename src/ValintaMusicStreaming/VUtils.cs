/*
 * Static helpers that share one Random instance: XML text into an object of type T, the current
 * UTC time as seconds since 1970, and an in-place list shuffle.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ValintaMusicStreaming{
	
	public static class VUtils{
		
		private static System.Random rng = new System.Random();  


		public static T Deserialize<T>(string xml){
			
			T result=default(T);

			XmlSerializer serializer = new XmlSerializer(typeof(T));

			using (TextReader reader = new StringReader(xml)){
				// Only FormatException is caught and logged, after which default(T) is returned;
				// any other exception reaches the caller.
				try{
					result = (T)serializer.Deserialize(reader);
				} catch (System.FormatException e){
					Debug.Log("EXC: "+e.StackTrace);
				}
			}

			return result;
		}

		public static double GetTimestamp(){
			DateTime time = System.DateTime.UtcNow;
			DateTime epoch = new DateTime(1970,1,1);

			return (time-epoch).TotalSeconds;

		}

		public static void Shuffle<T>(this IList<T> list)  
		{
			int n = list.Count;  
			while (n > 1) {  
				n--;  
				// Fisher–Yates step: k runs from 0 to n inclusive, so an item may stay in place.
				int k = rng.Next(n + 1);  
				T value = list[k];  
				list[k] = list[n];  
				list[n] = value;  
			}  
		}
	}
}
