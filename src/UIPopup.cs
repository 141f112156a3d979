/*
 * ImageInfo carries a sprite name, an amount and an optional type label for one image.
 * UIPopup.SetData finds its children, hides the buttons and close button, then stacks the title,
 * optional text, optional image grid and optional buttons downward along a running anchorY. It
 * then moves every placed element up by half the total height, so the popup is centred on its
 * origin, and sizes the background to that total. PopupControlBehaviour sends Show before SetData,
 * and Show calls Update and LateUpdate across the hierarchy straight away.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageInfo
{         
	public int Ammount
	{
		get
		{
			return ammount;
		}
		set
		{
			ammount = value;
		}
	}

	public string ImagePath
	{
		get
		{
			return imagePath;
		}
		set
		{
			imagePath = value;
		}
	}

	public string Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	private int ammount; 

	private string imagePath;

	private string type;
	
	/// <summary>
	/// An amount of -1 makes UIPopup hide the image's label; an empty type shows the amount alone.
	/// </summary>
	public ImageInfo(string imagePath = "", int ammount = -1, string type = "")
	{
		this.imagePath = imagePath;
		this.ammount = ammount;
		this.type = type;
	}
}

public class UIPopup : GenericPopup
{

    /// <summary>
    /// Instantiated once per ImageInfo; it needs a "Sprite" child with a UISprite and a "Label"
    /// child with a UILabel.
    /// </summary>
    public GameObject ImagePrefab;

    /// <summary>
    /// Lower bound for the height of the text base, including its 40-unit padding.
    /// </summary>
    public float MinTextBaseHeight;

    public AudioClip ShowPopup;

    private float height;
    
    //	Labels
    private UILabel titleLabel;

    private Transform baseSprite;

    private Transform graveTransform;

    private Transform imageTransform;
    

    
    private Transform textTransform;
    private UILabel textLabel;
    private Transform baseText;
    
    private Transform button1;

    private Transform button2;

    private Transform closeButton;

    public float Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }
	
	private void Awake()
	{
		
	}

    void Show()
    {
        // Broadcasts Update and then LateUpdate to every component in the popup's hierarchy,
        // straight away rather than on the next frame.
        BroadcastMessage("Update", SendMessageOptions.RequireReceiver);
        BroadcastMessage("LateUpdate");
    }

    public void SetData(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, List<ImageInfo> images, bool close)
    {   
        CacheElements();

        // The legacy call also switches off all children; the buttons come back only when they
        // have text, and the close button only when close is true.
        button1.gameObject.SetActiveRecursively(false);
        button2.gameObject.SetActiveRecursively(false);
	    closeButton.gameObject.SetActiveRecursively(false);

        //Seta título

        titleLabel.text = title;
        textLabel.text = text;

        List<Transform> transforms = new List<Transform>();

        // anchorY is the running distance down from the popup's top. Each element is placed at
        // -anchorY, and anchorY then grows by that element's height plus spacing.
        float anchorY = 0;

        float titleOffset = 25;
        // The title sits in a 25-unit band. With a title 40 high, it is placed at -12.5 and
        // anchorY reaches 25 + 40 = 65.
        anchorY += titleOffset / 2;

        //Título
        titleLabel.transform.localPosition = new Vector3(0, -anchorY, -5);

        float titleWidth = titleLabel.relativeSize.x * titleLabel.transform.localScale.x;
        float titleWidthLimit = 380;

        // A title 475 wide is scaled by 380 / 475 = 0.8 to end at 380; the height added next uses
        // that reduced scale.
        if (titleWidth > titleWidthLimit)
        {
            titleLabel.transform.localScale *= titleWidthLimit / titleWidth;
        }

        anchorY += titleOffset / 2;
        anchorY += titleLabel.relativeSize.y * titleLabel.transform.localScale.y;

        transforms.Add(titleLabel.transform);

        //Texto
        if (text != null)
        {
            // Example: a label 60 high gives 100, or 150 if MinTextBaseHeight is 150. The base is
            // stretched to that height, and anchorY grows by it plus 25.
            float heightDifference = 40;

            float labelHeight = textLabel.relativeSize.y * textLabel.transform.localScale.y;
            float labelHeightComputed = labelHeight + heightDifference;

            labelHeightComputed = Mathf.Max(labelHeightComputed, this.MinTextBaseHeight);

            textTransform.localPosition = new Vector3(0, -anchorY, 0);
            baseText.transform.localScale = new Vector3(baseText.transform.localScale.x, labelHeightComputed, baseText.transform.localScale.z);

            anchorY += baseText.transform.localScale.y;

            anchorY += titleOffset;

            // True only when the minimum height applied. With 60 + 40 < 150, the difference is 90
            // and the label moves down 45 inside Text.
            if (labelHeight + heightDifference < labelHeightComputed)
            {
                float difference = labelHeightComputed - labelHeight;
                textLabel.transform.localPosition = new Vector3(0, -difference / 2, 0);
            }

            transforms.Add(textTransform);
        }

        //Imagens
        if(images != null)
        {
            float separationSpaceX = 120;
            float separationSpaceY = 120;

            float imageGridMaxHeight = 0;

            // Each sprite is set to its native size, then scaled uniformly to fit a 120 by 120
            // box. A 240 by 60 sprite gets a factor of min(0.5, 2) = 0.5 and ends at 120 by 30.
            foreach(ImageInfo image in images)
            {
                GameObject imageObject = Instantiate(ImagePrefab) as GameObject;

                imageObject.transform.parent = imageTransform;

                imageObject.transform.localScale = Vector3.one;

                imageObject.transform.localPosition = Vector3.zero;
                
                UISprite sprite = imageObject.transform.Find("Sprite").GetComponent<UISprite>(); 
                
                sprite.spriteName = image.ImagePath;

                sprite.MakePixelPerfect();
                
                Vector3 imageScale = sprite.transform.localScale;
                
                float imageCF = Mathf.Min(separationSpaceX / imageScale.x, separationSpaceY / imageScale.y);
                
                imageScale *= imageCF;

                // Any non-empty list gives the grid a 240-unit row; an empty list leaves the
                // height at 0.
                imageGridMaxHeight = Mathf.Max(imageGridMaxHeight, 240);
                
                sprite.transform.localScale = imageScale;
                
                UILabel label = imageObject.transform.Find("Label").GetComponent<UILabel>();

                // An amount of 3 with type "Gems" gives "3 Gems"; with no type, just "3".
                string finalText = image.Ammount.ToString();

                if(!string.IsNullOrEmpty(image.Type))
                {
                    finalText = string.Format("{0} {1}", image.Ammount, image.Type);
                }

                label.text = finalText;

                if(image.Ammount == -1)
                {
                    label.enabled = false;
                }
            }
            
            // The grid's origin sits at the middle of its 240-unit band, below everything placed
            // so far.
            imageTransform.localPosition = new Vector3(0, -(anchorY + imageGridMaxHeight/2), -1);
            anchorY += imageGridMaxHeight;

            anchorY += titleOffset;

            Vector3 localPos = imageTransform.localPosition;

            // With cellWidth 150 and 3 images, x = -225 + 75 = -150. If cells are placed at
            // cellWidth steps from the origin, they then sit at -150, 0 and 150, centred on 0.
            localPos.x = -(imageTransform.GetComponent<UIGrid>().cellWidth * images.Count) / 2;
            localPos.x += imageTransform.GetComponent<UIGrid>().cellWidth / 2;
            imageTransform.localPosition = localPos;

            transforms.Add(imageTransform);
        }


        //Button1
        if (button1Text != null)
        {
            // Shown whenever the text is not null, an empty string included.
            button1.gameObject.SetActiveRecursively(true);
            button1.localPosition = new Vector3(0, -anchorY, 0);
            button1.GetComponent<PopupClickDelegateBehaviour>().ClickDelegate = button1Delegate;
            UILabel button1Label = button1.Find("Label").GetComponent<UILabel>();
            button1Label.text = button1Text;
            Transform button1Background = button1.Find("Background");
            Vector3 button1BackgroundScale = button1Background.localScale;
            // The background is the label's width plus 100, and the collider is resized to match,
            // so a label 120 wide gives a clickable width of 220.
            button1BackgroundScale.x = button1Label.relativeSize.x * button1Label.transform.localScale.x + 100f;
            button1Background.localScale = button1BackgroundScale;
            (button1.collider as BoxCollider).size = button1BackgroundScale;
            // anchorY grows by the button's background height, then 10 for a gap; button2 adds 20
            // instead.
            anchorY += button1.Find("Background").localScale.y;

            transforms.Add(button1);

            anchorY += 10;
        }

        //Button2
        if(button2Text != null)
        {
            button2.gameObject.SetActiveRecursively(true);
            button2.localPosition = new Vector3(0, -anchorY, 0);
            button2.GetComponent<PopupClickDelegateBehaviour>().ClickDelegate = button2Delegate;
            UILabel button2Label = button2.Find("Label").GetComponent<UILabel>();
            button2Label.text = button2Text;
            Transform button2Background = button2.Find("Background");
            Vector3 button2BackgroundScale = button2Background.localScale;
            button2BackgroundScale.x = button2Label.relativeSize.x * button2Label.transform.localScale.x + 100f;
            button2Background.localScale = button2BackgroundScale;
            (button2.collider as BoxCollider).size = button2BackgroundScale;
            anchorY += button2.Find("Background").localScale.y;

            anchorY += 20;

            transforms.Add(button2);
        }

        // Bottom padding; after this, anchorY is the popup's full height.
        anchorY += 20;

        foreach (Transform transform in transforms)
        {
            // The loop variable hides the component's own transform property. Each element moves
            // up by half the total, so with a total of 400 the title at -12.5 ends at 187.5.
            transform.localPosition += new Vector3(0, anchorY / 2, 0);
        }

        // The background is 632 wide by the total height. The graves sit 19 below the top edge,
        // and the close button sits on the right edge at x 316 with its height capped at 350.
        baseSprite.localScale = new Vector3(632, anchorY, 1);
        graveTransform.localPosition = new Vector3(0, anchorY/2 - 19, 0);
        closeButton.localPosition = new Vector3(316, Mathf.Min(anchorY / 2, 350), 0);
        closeButton.gameObject.SetActiveRecursively(close);

        transforms.Clear();
        transforms = null;
    }

    /// <summary>
    /// Fixed child paths; the "Images" child needs a UIGrid whenever images are passed to SetData.
    /// </summary>
    private void CacheElements()
    {
        titleLabel = transform.Find("Title").GetComponent<UILabel>();
        baseSprite = transform.Find("Background/Base");
        graveTransform = transform.Find("Background/Graves");
        textTransform = transform.Find("Text");
        textLabel = transform.Find("Text/Label").GetComponent<UILabel>();
        baseText = transform.Find("Text/Base");
        button1 = transform.Find("Button1");
        button2 = transform.Find("Button2");
        imageTransform = transform.Find("Images");
        closeButton = transform.Find("CloseButton");
    }
}
