/*
 * Draws the player and every active sombrero as icons on a UI map. Start sizes the map and builds
 * a pool of maxSombreros hidden icons. Update moves the player icon, shows one pooled icon per
 * entry of GameManager.instance.sombreroList and hides the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class Minimap : MonoBehaviour
{

    public Terrain terrain;
    public Transform playerIcon;
    public GameObject sombreroIcon;

    private Transform player;

    private float mapScale = 1f;


    private List<GameObject> sombreroIcons;
    private List<GameObject> originalSombreroList;



    // Start is called before the first frame update
    void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Map pixels per world unit: a rect 200 wide over a terrain 1000 wide gives 0.2.
        mapScale = rectTransform.rect.width/terrain.terrainData.size.x;
        sombreroIcons = new List<GameObject>();
        player = GameManager.instance.player.transform;
        for (int i = 0; i < GameManager.instance.maxSombreros; i ++) {
            GameObject newSombreroIcon = Instantiate(sombreroIcon);
            newSombreroIcon.transform.SetParent(transform);
            newSombreroIcon.SetActive(false);
            sombreroIcons.Add(newSombreroIcon);
        }

    }
    public void ToggleVisibility(){
        gameObject.SetActive(!gameObject.activeSelf);
    }
    // Update is called once per frame
    void Update()
    {
        // Player Icon
        Vector3 playerPosition = new Vector3(player.position.x, player.position.z, 0.0f);
        // World x and z become map x and y. The icon's local position is measured from the map's
        // pivot.
        playerIcon.localPosition = playerPosition * mapScale;
        // The yaw is negated because a UI z rotation turns counter-clockwise, while a world yaw
        // turns clockwise when seen from above.
        playerIcon.rotation = Quaternion.Euler(0f, 0f, -player.rotation.eulerAngles.y);

        // Icon i follows sombrero i, so the list may hold at most maxSombreros entries.
        for (int i = 0; i < GameManager.instance.sombreroList.Count; i ++) {
            Vector3 sombreroPosition = new Vector3(GameManager.instance.sombreroList[i].transform.position.x, GameManager.instance.sombreroList[i].transform.position.z, 0.0f);
            sombreroIcons[i].transform.localPosition = sombreroPosition * mapScale;
            sombreroIcons[i].SetActive(true);
        }

        for (int i = GameManager.instance.sombreroList.Count; i < sombreroIcons.Count; i ++) {
            sombreroIcons[i].SetActive(false);
        }


    }
}
