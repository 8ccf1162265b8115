using System.Drawing;

namespace RALVOVIA.Windows.Forms
{
	/// <summary>
	/// A column of an A6Grid: how a line's value is painted in a cell and edited in place.
	/// </summary>
	public abstract class A6GridColumn
	{
		string title;
		float width;
		StringAlignment alignment;
		bool editable;
		bool visible = true;
		int internalWidth;
		object editedObject;

		/// <summary>width above 1 is in pixels; 1 or less is a share of the width the fixed
		/// columns leave (A6Grid.Calibrate).</summary>
		protected A6GridColumn(string title, float width, StringAlignment alignment, bool editable)
		{
			this.title = title;
			this.width = width;
			this.alignment = alignment;
			this.editable = editable;
		}

		public string Title { get { return title; } }
		public float Width { get { return width; } }
		public StringAlignment Alignment { get { return alignment; } }

		/// <summary>Width in pixels, set by the grid.</summary>
		public int InternalWidth
		{
			get { return internalWidth; }
			set { internalWidth = value; }
		}

		/// <summary>Hidden columns take no room and are not painted.</summary>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		/// <summary>The grid calls EditCell only on editable columns.</summary>
		public bool Editable
		{
			get { return editable; }
			protected set { editable = value; }
		}

		/// <summary>Whether the arrow keys may move the selection onto this column.</summary>
		public virtual bool Selectable { get { return true; } }

		/// <summary>The line whose cell is edited.</summary>
		protected object EditedObject { get { return editedObject; } }

		public virtual void PaintCell(A6Grid grid, object lineObject, Graphics g, Rectangle r, bool selected, Color textColor)
		{
		}

		public virtual void EditCell(A6Grid grid, object lineObject, Rectangle r)
		{
			editedObject = lineObject;
		}

		/// <summary>Ends an edit in progress, keeping what was entered.</summary>
		public virtual void StopCellEdit()
		{
		}
	}
}
