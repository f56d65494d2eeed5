/*
 * Builds a vertical strip of images from the sprites and scrolls it like a wrapping reel, starting
 * with a fast spin. SetRotation shifts every image by the change in rotation and moves any image
 * that leaves the strip to the other end. Update feeds it the per-frame mouse movement while
 * dragging, or a decaying velocity afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class SpriteWheel : MonoBehaviour { 

    public Sprite[] sprites;
    public GameObject spriteTemplate;

    float rotation;
    Vector3 lastMousePosition;

    bool isDragging = false;

    Image[] images;
    float totalHeight;

	void Start () {
        InitializeImages();
        SetRotation(Random.Range(0, 500));
        velocity = 10000;
    }

    Image[] GetImages()
    {
        return images;
    }

    void InitializeImages()
    {
        RectTransform rt = GetComponent<RectTransform>();

        int i = 0;
        List<Image> imagesList = new List<Image>();

        float space = 100;

        foreach (Sprite sprite in sprites)
        {
            // Images sit 100 units apart going down; with rect.y -250 they are placed at 150, 50,
            // -50 and so on.
            Vector3 position = new Vector3(0, -rt.rect.y - space, 0) + new Vector3(0, -space, 0) * i;
            GameObject sg = (GameObject)Instantiate(spriteTemplate);
            sg.transform.SetParent(transform);
            sg.transform.localPosition = position;
            sg.GetComponent<Image>().sprite = sprite;

            imagesList.Add(sg.GetComponent<Image>());
            i++;
        }
        images = imagesList.ToArray();
        totalHeight = space * (images.Length);

    }

    public void SetRotation(float rotation)
    {
        // Images move in world space, so a higher rotation moves them down; totalHeight, 100 per
        // sprite, is the wrap distance.
        float diff = rotation - this.rotation;

        foreach(Image image in GetImages())
        {
            image.transform.position += new Vector3(0, -diff, 0);
            RectTransform rt = image.GetComponent<RectTransform>();

            if(diff > 0 )
            {
                if(image.transform.position.y + rt.rect.height / 2 < 0)
                {
                    image.transform.position += new Vector3(0, totalHeight ,0);
                }
            }

            if(diff < 0 )
            {
                if(image.transform.position.y - rt.rect.height / 2 > totalHeight - 100)
                {
                    image.transform.position += new Vector3(0, -totalHeight ,0);
                }
            }
        }

        this.rotation = rotation;
    }

    float velocity = 0;

    public void BeginDrag()
    {
        isDragging = true;
    }

    public void EndDrag()
    {
        isDragging = false;
    }

    void OnMouseDrag()
    {
        // Last minus current position means upward mouse motion lowers rotation, so the images
        // follow the cursor. Velocity keeps 20 times the last frame's drag, so a release carries
        // on at that speed.
        Vector3 diff = lastMousePosition - Input.mousePosition;
        velocity = diff.y * 20;

        SetRotation(rotation + diff.y);
    }

    void Update()
    {

        if(isDragging) OnMouseDrag();
        if(!isDragging)
        {
            SetRotation(rotation + Time.deltaTime * velocity);
            // Velocity shrinks by twice the frame time each frame, e.g. from 10000 to about 9667
            // in one frame at 60 fps.
            velocity -= velocity * Time.deltaTime * 2;
        }

        lastMousePosition = Input.mousePosition;
    }
}
