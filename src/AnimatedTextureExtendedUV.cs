using UnityEngine;

// It uses extended UV to animate a sprite.
// It allows more to animate overall rendering
// speed. 

public class AnimatedTextureExtendedUV : MonoBehaviour {

    private int rowNumber, colNumber;
    public int colCount = 4;                                        // number of columns
    public int rowCount = 4;                                        // number of rows
    public int totalCells = 4;                                      // total amount of cells
    public int fps = 10;                                            // animation frame rate
    Vector2 offset;
    public ParticleSystem myParticle;
    float time; 
    

    Renderer m_Renderer;
    
    // Caching the component
    protected void Awake()
    {
        m_Renderer = GetComponent<Renderer>();
        // Replaces any Inspector value, so the ParticleSystem must be on this same GameObject.
        myParticle = GetComponent<ParticleSystem>();
    }   

    // Update is called once per frame
    void Update () {
        // Once the particles finish, time returns to zero so the next playback starts on the first
        // cell.
        if (!myParticle.IsAlive()) {
            rowNumber = 0;
            colNumber = 0;
            time = 0;
            return;
        }
        
        time += Time.deltaTime;        
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps); 
    }

    // SetSpriteAnimation
    
    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber,
        int colNumber, int totalCells, int fps) {

        // Calculate index
        int index = (int)(time * fps);
        // Repeat when exhausting all cells
        index = index % totalCells;

        // Size of every cell
        float sizeX = 1.0f / colCount;
        float sizeY = 1.0f / rowCount;
        Vector2 size = new Vector2(sizeX, sizeY);

        // Cells are read row by row: with colCount 4, index 5 gives u 1, v 1. totalCells must be
        // above zero, or the modulo above throws.
        int u = index % colCount;
        int v = index / colCount;

        float offsetX = (u + colNumber) * size.x;
        // 시트 이미지 중 Zoom 비율이 1/colCount (1/rowCount) 만큼 되다보니 
        // 시트 이미지의 실제 사이즈보다 죽 늘어난 형태를 취한다. 이런 형태를 보정하기 위해 
        // offset 값을 y축으로 먼저 이동시켜 놓고(1.0f - size.y) 이미지에 표시시킨다. 그러면 시트 이미지의 
        // 아래로 늘어진 저 부분이 보이지 않고 실제 아에지만 보이게 된다. 
        float offsetY = 1.0f - size.y - (v + rowNumber) * size.y;
        // UV origin is bottom-left while rows count from the top. With rowCount 4 and v 1, offsetY
        // is 1 - 0.25 - 0.25 = 0.5.
        Vector2 offset = new Vector2(offsetX, offsetY);

        // Renderer.material gives this renderer its own material copy, so objects sharing the
        // material are not animated with it.
        m_Renderer.material.SetTextureOffset("_MainTex", offset);
        m_Renderer.material.SetTextureScale("_MainTex", size);
    }    
}
