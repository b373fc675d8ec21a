/*
 * Shows one randomly chosen sprite on the load screen logo and keeps the object alive across scene
 * loads through DontDestroyOnLoad.
 */
using UnityEngine;
using System;

public class LoadScreenLogo : MonoBehaviour
{
    public Sprite[] m_sprites;

    [SerializeField]
    protected SpriteRenderer m_renderer;

    protected Vector3 m_position = Vector3.zero;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        m_renderer.sprite = m_sprites[UnityEngine.Random.Range(0, m_sprites.Length)];
    }

    private void Update()
    {}
}
