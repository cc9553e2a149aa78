/*
 * Moves two transforms at constant speed toward an x position set by m_offset, and snaps them back
 * to group2's starting position so they repeat.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WaveBehaviour : MonoBehaviour
{
    [SerializeField] private Transform m_group1;
    [SerializeField] private Transform m_group2;

    [SerializeField]
    private float m_offset = 10f;
    [SerializeField]
    private float m_speed = 10f;
    
    private Vector2 m_startPos;

    private void Awake()
    {
        m_startPos = m_group2.position;
    }

    void Start()
    {
        Vector2 targetPos = m_group1.position;
        // Only x is replaced; y comes from group1, and both groups use the same target.
        targetPos.x = m_offset;

        m_group1.DOMove(targetPos, m_speed).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(() =>
        {
            Debug.Log("OnComplite");
            // After its first pass, group1 jumps to group2's start and then loops from there.
            m_group1.position = m_startPos;
            
            m_group1.DOMove(targetPos, m_speed).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(9999);
        });
        
        // With 9999 restart loops, this OnComplete runs only after every loop finishes.
        m_group2.DOMove(targetPos, m_speed).SetSpeedBased(true).SetEase(Ease.Linear).SetLoops(9999).OnComplete(() =>
        {
            m_group2.position = m_startPos;
        });
    }

    void Update()
    {
        
    }
}
