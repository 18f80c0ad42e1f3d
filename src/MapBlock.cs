/*
 * Drives the fade-in of a map segment placed along the z axis. Awake caches the transform, the
 * mesh renderer of the assigned render object and that renderer's first material color. Every
 * frame, Update turns how far the block is below z = 12 into a material alpha. Distance, CurrentZ
 * and GetLastPosZ let other code place segments end to end.
 */
using UnityEngine;

public class MapBlock : MonoBehaviour 
{
    #region unity inspector variable
    [SerializeField]
    NormalMapType m_type = NormalMapType.Cago;
    [SerializeField]
    float m_distance = 0;
    [SerializeField]
    GameObject m_renderObject = null;
    #endregion

    public NormalMapType Type
    {
        get { return m_type; }
    }

    public float Distance
    {
        get { return m_distance; }
    }

    public float CurrentZ
    {
        get { return m_myTransform.position.z; }
        set
        {
            Vector3 newPos = m_myTransform.position;
            newPos.z = value;
            m_myTransform.position = newPos;
        }
    }

    private Transform m_myTransform = null;
    private MeshRenderer  m_meshRenderer = null;
    private Color m_oldColor;

    private string m_myOriginName = null;

    public float GetLastPosZ()
    {
        // Gives the z where the segment ends. For example, a block at z 20 with distance 10 ends
        // at 30.
        return CurrentZ + m_distance;
    }

    void Awake()
    {
        m_myTransform = transform;
        m_meshRenderer = m_renderObject.GetComponent<MeshRenderer>();
        // Captured before the alpha is zeroed, so Update can later restore the opaque color. Only
        // the first material's color is kept, and it is written back to every material.
        m_oldColor = m_meshRenderer.material.color;
        foreach (Material myMaterial in m_meshRenderer.materials)
        {
            Color myColor = myMaterial.color;
            myColor.a = 0.0f;
            myMaterial.color = myColor;
        }

        m_myOriginName = null;
    }

    void OnSpawned()
    {
        // Sets every material's alpha back to zero, so the block is hidden again each time it is
        // spawned.
        foreach (Material myMaterial in m_meshRenderer.materials)
        {
            Color myColor = myMaterial.color;
            myColor.a = 0.0f;
            myMaterial.color = myColor;
        }
    }
    
    void Start () 
    {
        foreach (Material myMaterial in m_meshRenderer.materials)
        {
            Color myColor = myMaterial.color;
            myColor.a = 0.0f;
            myMaterial.color = myColor;
        }
    }
    
    void Update()
    {
        // Alpha ramps over one unit of z. At z 11.6 it is 0.4, at z 11 or less the cached color is
        // restored, and at z 12 or more the block stays invisible.
        float mag = 12.0f - m_myTransform.position.z;
        if (mag < 0.0f)
        {
            mag = 0.0f;
        }
        if (mag > 1.0f)
        {
            mag = 1.0f;
        }

        if (mag >= 1.0f)
        {
            foreach (Material myMaterial in m_meshRenderer.materials)
            {
                myMaterial.color = m_oldColor;
            }
        }
        else
        {
            foreach (Material myMaterial in m_meshRenderer.materials)
            {
                Color myColor = myMaterial.color;
                myColor.a = mag;
                myMaterial.color = myColor;
            }
        }
    }

    private void SetName(string name)
    {
        m_myOriginName = name;
    }

    public string getName()
    {
        return m_myOriginName;
    }
}
