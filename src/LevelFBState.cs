/*
 * Shows one level's leaderboard entry, moving the local player's entry to the front when present.
 * The name and avatar shown are therefore the player's own, or else those of the first user
 * listed. Up to three background items are switched on to match the user count, and the content
 * fitter is rebuilt afterwards. While the service is still loading, the name is left as it was and
 * all items are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelFBState : MonoBehaviour
{
    [SerializeField]
    private StaticContentFiterManual _contentFiter;
    [SerializeField]
    private RawImage _avatar;
    [SerializeField]
    private Text _playerName;
    [SerializeField]
    private GameObject[] _items;

    private Texture _defaultTexture;

    void Awake()
    {
        // The avatar's authored texture is kept as the fallback for users without an avatar.
        _defaultTexture = _avatar.texture;
    }

    public void Init(int level, PlayFabService playFabService) {

        if (playFabService.IsLoading)
        {
            Debug.LogWarning("Leaderboard is loading");
            ShowBackObjects(0);
            return;
        }

        var users = playFabService.GetLeaderboardUsers(level);
        var userCount = users.Count;

        if (userCount > 0) {

            var me = users.Find(u => u.IsMe);

            //move it to first place
            if (me != null) {
                // Remove followed by Insert reorders the list returned by the service in place.
                users.Remove(me);
                users.Insert(0, me);
            }

            var user = users[0];

            _playerName.text = user.Name;

            if(user.Avatar == null) {
                _avatar.texture = _defaultTexture;
            } else {
                _avatar.texture = user.Avatar;
            }

            _playerName.gameObject.SetActive(true);

        } else {
            _playerName.gameObject.SetActive(false);
        }

        ShowBackObjects(users.Count);
    }

    private void ShowBackObjects(int count)
    {
        // Counts above three still show three items: 5 users turns on items 0, 1 and 2, while 2
        // users turns on items 0 and 1 and hides item 2.
        var clampedCount = Mathf.Clamp(count, 0, 3);

        for (int i = 0; i < 3; i++)
        {
            if (i + 1 <= clampedCount)
            {
                _items[i].SetActive(true);
            }
            else
            {
                _items[i].SetActive(false);
            }
        }

        _contentFiter.Rebuild();
    }
}
