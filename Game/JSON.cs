using UnityEngine;
using System.Collections;

//Basic JSON parser class
public class JSON : MonoBehaviour {
	//constructors
	public JSON() {}

	//Builds a hashtable based on the object boundaries and array boundaries '{, }, [, ]' of the JSON string.
	//A stack keeps track of the enclosing elements, and a new Hashtable or ArrayList is created for each
	//element nested deeper into the JSON string.
	public static Hashtable ParseJSON(string json) {
		Hashtable hash = new Hashtable();
		ArrayList refStack = new ArrayList();
		ArrayList objectStack = new ArrayList();
		char strOpen = '"';
		bool strOn = false;
		bool hasVal = false;
		string currStr = string.Empty;
		string tempKey = string.Empty;
		bool isArray = false;
		// Past the surrounding whitespace, starts at 1 and stops before the last character, so the
		// text must be wrapped in one outer { }, whose braces are skipped. Text shorter than two
		// characters gives an empty table.
		json = json.Trim();
		for(int i=1; i<json.Length-1; i++) {
			char chr = json[i];
			// Inside quotes every character, including {}[]:, is kept as text.
			if(chr == strOpen) { //check for a string, it can have {}[] inside that we shouldn't worry about
				if(strOn == true) {
					strOn = false;
					// hasVal lets an empty string "" still be stored, even though currStr stays
					// empty.
					hasVal = true;
				}
				else {
					strOn = true;
					currStr = string.Empty;
				}
				continue;
			}
			if(strOn == true) {
				currStr += chr;
				continue;
			}
			else {
				if(chr == '{') { //we are working with a nested object
					// An object inside an array is appended to the list. The list goes on refStack
					// so the closing } returns to it.
					if(isArray) {
						hash = new Hashtable();
						objectStack.Add(hash);
						refStack.Add(objectStack);
						isArray = false;
					}
					else {
						// A named object is stored under the pending key, and the parent table
						// goes on refStack for the matching }.
						hash[tempKey] = new Hashtable();
						refStack.Add(hash);
						hash = (Hashtable)hash[tempKey];
						tempKey = string.Empty;
					}

				}
				else if(chr == '[') { //we are working with an array
					if(isArray) {
						objectStack.Add(new ArrayList());
						refStack.Add(objectStack);
						objectStack = (ArrayList)objectStack[objectStack.Count-1];
					}
					else {
						objectStack = new ArrayList();
						refStack.Add(hash);
						hash[tempKey] = objectStack;
						tempKey = string.Empty;
					}
					isArray = true;
				}
				else if(chr == ']' || chr == '}') {//we are at the end of a nested array or object, move the pointer back one
					// Flushes a pending value before closing. All values are stored as strings, so
					// 12 or true stay as text.
					if((hasVal || currStr != string.Empty)) {
						if(isArray) {
							objectStack.Add(currStr);
						}
						else {
							hash[tempKey] = currStr;
							tempKey = string.Empty;
						}
						hasVal = false;
						currStr = string.Empty;
					}
					// refStack holds the enclosing container of each open element. Whether it is a
					// Hashtable or a list decides where later values go.
					object container = refStack[refStack.Count-1];
					refStack.RemoveAt(refStack.Count-1);
					
					if(container is Hashtable) {
						hash = (Hashtable)container;
						isArray = false;
					}
					else {
						objectStack = (ArrayList)container;
						isArray = true; 
					}
				}
				else if(chr == ':') { //we are setting up a new key, save it to be used when we add the object to the hashtable
					// The text before the colon becomes the key of the next value.
					tempKey = currStr;
					hasVal = false;
					currStr = string.Empty;
				}
				else if (chr == ',') { //jump to the next key / array element
					if((hasVal || currStr != string.Empty)) {
						if(isArray) {
							objectStack.Add(currStr);
						}
						else {
							hash[tempKey] = currStr;
							tempKey = string.Empty;
						}
						hasVal = false;
						currStr = string.Empty;
					}
				}
				else if(!char.IsWhiteSpace(chr)) {
					currStr += chr; //must be a value, let's add it
				
				}
			}
		}
		//check to see if we were working on an element and add it to the hash/ref stack if we are
		if((hasVal || currStr != string.Empty)) {
			if(isArray) {
				objectStack.Add(currStr);
			}
			else {
				hash[tempKey] = currStr;
				tempKey = string.Empty;
			}
			hasVal = false;
			currStr = string.Empty;
		}
		return hash;
		
	}
	
}
