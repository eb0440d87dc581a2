/*
 * Translates the key through Language.Get when the component wakes and writes the result into
 * whichever of the GUIText and TextMesh on the same object are present; the static overloads can
 * be called without a component.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Text/Text Translator")]
public class TextTranslateScript : MonoBehaviour
{
    public string m_key;

    void Awake( )
    {
        Translate( );
    }

    public void Translate( )
    {        
        string new_text = Translate( m_key );
        // A null or empty result leaves the existing text untouched.
        if( new_text != string.Empty && new_text != null )
        {
            if( guiText != null )
            {
                guiText.text = new_text;
            }
            
            TextMesh t_mesh = GetComponent<TextMesh>();
            if( t_mesh != null )
            {
                t_mesh.text = new_text;
            }
        }
    }

    public static string Translate( string key )
    {
        string trans_text = Language.Get( key );
        // Turns a backslash followed by a space into a single backslash, then a literal
        // backslash-n into a newline.
        trans_text = trans_text.Replace( "\\ ", "\\" );
        trans_text = trans_text.Replace( "\\n", "\n" );
        return trans_text;     
    }

    public static string Translate( string key, string sheet )
    {
        string trans_text = Language.Get( key, sheet );
        trans_text = trans_text.Replace( "\\ ", "\\" );
        trans_text = trans_text.Replace( "\\n", "\n" );
        return trans_text;          
    }
 
}
