using UnityEngine;
using System.Collections;

//SUBCLASS OF HASHTABLE THAT STORES XML DATA IN A MORE EASY TO USE WAY
public class XMLNode : Hashtable {
	//constructors
	public XMLNode() {}
	
	public XMLNodeList GetNodeList(string path) {
		// These casts throw if the path ends on a different type. GetValue returns null instead.
		return (XMLNodeList)GetObject(path);	
	}
	
	public XMLNode GetNode(string path) {
		return (XMLNode)GetObject(path);	
	}
	
	public string GetValue(string path) {
		return GetObject(path) as string;	
	}
	
	//the return value is a sub type of Hashtable which then has to be cast back properly
	//since nodes can have Arrays of Key/Value pairs or just Key/Value pairs we need to keep 
	//track of when we are working with an array for a proper search and making sure we handle
	//it properly's a more complex situation
	private object GetObject(string path) {
		// Example path "items>0>name": after a segment naming a list, the next segment must be an
		// integer index into it.
		string[] pathSegments = path.Split(">"[0]);
		XMLNode curObject = this;
		XMLNodeList arrList = null;
		bool isArray = false;
		for(int i=0; i<pathSegments.Length; i++) {
			if(isArray) {
				// int.Parse throws on a non-numeric segment.
				curObject = (XMLNode)arrList[int.Parse(pathSegments[i])];
				isArray = false;
				continue;
			}
			object obj = curObject[pathSegments[i]];
			if(obj is ArrayList) {
				arrList = (XMLNodeList)obj;
				isArray = true;			
				continue;
			}
			else {
				// A value reached before the last segment ends the search early. The partial path
				// is logged and that value is returned.
				if(i != pathSegments.Length-1) {
					//end our search early if the path didn't find a value
					string nodePath = string.Empty;
					for(int c=0; c<=i; c++) {
						nodePath += ">"+pathSegments[c];
					}
					Debug.Log("xml path search truncated. Wanted: "+path+" got: "+nodePath);
				}
				return obj;		
			}
		}
		// A path whose last segment names a list returns the list itself.
		if(isArray) {
			return arrList;
		}
		else {
			
			return curObject;
		}
	}
}

//SUBCLASS OF ARRAYLIST THAT STORES XML DATA IN A MORE EASY TO USE WAY
public class XMLNodeList : ArrayList {
	//constructors
	public XMLNodeList() {}

}
