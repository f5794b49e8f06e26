/*
 * Arranges children into fixed-size cells filled row by row within pages of columns by rows. The
 * pages are laid side by side horizontally. The content width grows with the page count, while the
 * height is always one page, which suits a horizontal pager such as PageScroller.
 */
using UnityEngine;

namespace UnityEngine.UI{
     [AddComponentMenu("Layout/Page Layout Group", 153)]
	public class PageLayoutGroup : LayoutGroup
	{
	    public enum Corner
		{
			UpperLeft= 0,
			UpperRight, 
			LowerLeft, 
			LowerRight
		}

		public enum Axis
		{
			Horizontal = 0,
			Vertical
		}

		[SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
		public Corner startCorner {
			get {  return m_StartCorner; }
			// LayoutGroup's SetProperty marks the layout for a rebuild only when the value
			// actually changes.
			set { SetProperty(ref m_StartCorner, value); }
		}
		
		[SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
		public Axis startAxis {
			get {  return m_StartAxis; }
			set { SetProperty(ref m_StartAxis, value); }
		}
		
		[SerializeField] protected Vector2 m_CellSize =  new Vector2(100,100);
		public Vector2 cellSize {
			get {  return m_CellSize; }
			set { SetProperty(ref m_CellSize, value); }
		}
		
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		public Vector2 spacing {
			get {  return m_Spacing; }
			set { SetProperty(ref m_Spacing, value); }
		}
		
		[SerializeField] protected int m_NumColumnsPerPage =  4;
		public int numColoumsPerPage {
			get {  return m_NumColumnsPerPage; }
			set { SetProperty(ref m_NumColumnsPerPage, value); }
		}
		
		[SerializeField] protected int m_NumRowsPerPage = 3;
		public int numRowsPerPage {
			get {  return m_NumRowsPerPage; }
			set { SetProperty(ref m_NumRowsPerPage, value); }
		}

		public override void CalculateLayoutInputHorizontal()
		{
			base.CalculateLayoutInputHorizontal();
            
            // For example, 14 children with 4 by 3 cells per page give ceil(14/12), which is 2
            // pages. With 100-wide cells and 10 spacing, each page is 440, so the width is the
            // padding plus 880.
            int numOfPages = Mathf.CeilToInt((float)rectChildren.Count / (m_NumColumnsPerPage * m_NumRowsPerPage));
            float pageSizeX = (cellSize.x + spacing.x) * m_NumColumnsPerPage;
            
			// Minimum and preferred width are the same, and a flexible size of -1 leaves the
			// flexible value unset.
			SetLayoutInputForAxis(padding.horizontal + pageSizeX * numOfPages, padding.horizontal + pageSizeX *  numOfPages, -1, 0);
		}
		
		public override void CalculateLayoutInputVertical()
		{
			// The height is the padding plus the rows times (cell + spacing), minus one trailing
			// spacing. For example, 3 rows of 100 with 10 spacing give 320 plus the padding.
			float pageSizeY = padding.vertical + (cellSize.y + spacing.y) * m_NumRowsPerPage - spacing.y;
			SetLayoutInputForAxis(pageSizeY, pageSizeY, -1, 1);
		}
		
		public override void SetLayoutHorizontal()
		{
			SetCellsAlongAxis(0);
		}
		
		public override void SetLayoutVertical()
		{
			SetCellsAlongAxis(1);
		}

		void SetCellsAlongAxis(int axis)
		{
			// The horizontal pass only fixes anchors to the top-left and sets the sizes. The
			// vertical pass then places both axes.
			if (axis == 0)
			{
				for (int i = 0; i < rectChildren.Count; i++)
				{
					RectTransform rect = rectChildren[i];
                    // The tracker marks these properties as driven, so the inspector locks them
                    // and the layout controls them.
                    m_Tracker.Add(this, rect,
                        DrivenTransformProperties.Anchors |
                        DrivenTransformProperties.AnchoredPosition |
                        DrivenTransformProperties.SizeDelta);

                    rect.anchorMin = Vector2.up;
					rect.anchorMax = Vector2.up;
					rect.sizeDelta = cellSize;
				}
				return;
			}

            float pageSizeX = (cellSize.x + spacing.x) * m_NumColumnsPerPage;
			int columnCount = 0;
			int rowCount = 0;
            int pageCount = 0;
			for (int i = 0; i < rectChildren.Count; i++)
			{				                
                // For example, with 4 by 3 cells, 100-wide cells and 10 spacing, child 13 lands on
                // page 1, column 1, row 0, so x is left + 110 + 440.
                float xPos = padding.left + (columnCount) * (cellSize.x + spacing.x) + pageCount*pageSizeX;
                float yPos = padding.top + (rowCount) * (cellSize.y + spacing.y);

                SetChildAlongAxis(rectChildren[i], 0, xPos, cellSize[0]);
                SetChildAlongAxis(rectChildren[i], 1, yPos, cellSize[1]);

                columnCount++;
                
                // When a row is full, placement moves to the next row. When the page's last row is
                // full, it moves to column 0, row 0 of the next page.
                if (columnCount >= m_NumColumnsPerPage)
                {
                    columnCount = 0;
                    rowCount++;
                    //go to next page
                    if(rowCount >= m_NumRowsPerPage){
                        rowCount = 0;
                        pageCount++;
                    }
                }
			}
		}
	}
}
