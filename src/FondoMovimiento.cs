using UnityEngine;

/// <summary>
/// Scrolls the background texture endlessly along x.
/// </summary>
public class FondoMovimiento : MonoBehaviour
{
    public float scrollSpeed = 0.5f; // Velocidad de scroll
    private Material backgroundMaterial;

    /// <summary>
    /// Renderer.material gives this object its own material instance, so the offset does not affect
    /// other objects sharing the asset.
    /// </summary>
    void Start()
    {
        // Obtiene el material del fondo
        backgroundMaterial = GetComponent<Renderer>().material;
    }

    /// <summary>
    /// The offset comes from total elapsed time, not accumulated per frame, so it never drifts. At
    /// 0.5 and 4 s the offset is 2, which wraps visually only if the texture repeats.
    /// </summary>
    void Update()
    {
        // Calcula el desplazamiento
        float offset = Time.time * scrollSpeed;

        // Aplica el desplazamiento a la textura en el eje x
        backgroundMaterial.mainTextureOffset = new Vector2(offset, 0);
    }
}
