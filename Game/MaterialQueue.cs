/*
 * Holds one named render queue value with a description, editor selection and foldout flags, and
 * its materials; XML serialization skips the Material list, so only the string list MaterialNames
 * goes into the XML.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class MaterialQueue
{
    [SerializeField]
    public bool m_selected = false;

    [SerializeField]
    public bool m_foldout = false;

    [SerializeField]
    public int m_queue;
    
    [SerializeField]
    public string m_name               = string.Empty;
    
    [SerializeField]
    public string m_description        = string.Empty;

    /// <summary>
    /// Unity does not serialize this private field either, as it has no SerializeField attribute.
    /// </summary>
    [XmlIgnore]
    private List<Material> m_materials = new List<Material>();

    [XmlIgnore]
    public List<Material> Materials    { get { return m_materials; } set { m_materials = value;} }

    /// <summary>
    /// Left null until assigned, unlike Materials which starts empty.
    /// </summary>
    public List<string> MaterialNames   { get; set; }
}
