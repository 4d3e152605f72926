/*
 * Holds a conveyor cell's flow as a vector plus a clockwise flag, with shared static presets for
 * the four axes and the four diagonals, each diagonal in a clockwise and a plain form.
 * Constructors derive the vector from neighbour positions or from incoming and outgoing step
 * vectors, and Equals compares both parts so a computed direction can be matched against a preset.
 */
using UnityEngine;

public class ConveyDirection
{
    public Vector2 direction = Vector2.zero;
    public bool isClockwise = false;

    public static ConveyDirection Init = new ConveyDirection(Vector2.zero);
    public static ConveyDirection Up = new ConveyDirection(Vector2.up);
    public static ConveyDirection Down = new ConveyDirection(Vector2.down);
    public static ConveyDirection Left = new ConveyDirection(Vector2.left);
    public static ConveyDirection Right = new ConveyDirection(Vector2.right);

    /// <summary>
    /// UpRight and RightUp share one vector and differ only in the flag, so only the flag lets
    /// Equals tell them apart.
    /// </summary>
    public static ConveyDirection UpRight = new ConveyDirection(VectorUtils.RightUp, true);
    public static ConveyDirection RightDown = new ConveyDirection(VectorUtils.RightDown, true);
    public static ConveyDirection DownLeft = new ConveyDirection(VectorUtils.LeftDown, true);
    public static ConveyDirection LeftUp = new ConveyDirection(VectorUtils.LeftUp, true);

    public static ConveyDirection RightUp = new ConveyDirection(VectorUtils.RightUp);
    public static ConveyDirection DownRight = new ConveyDirection(VectorUtils.RightDown);
    public static ConveyDirection LeftDown = new ConveyDirection(VectorUtils.LeftDown);
    public static ConveyDirection UpLeft = new ConveyDirection(VectorUtils.LeftUp);

    public ConveyDirection(Vector2 vec2)
    {
        direction = vec2;
    }

    public ConveyDirection(Vector2 vec2, bool clockwise)
    {
        direction = vec2;
        // The flag is kept only for non-axis vectors, so an axis direction is never clockwise even
        // when the caller asks for it.
        if (!vec2.Equals(Vector2.left) && !vec2.Equals(Vector2.right) && !vec2.Equals(Vector2.up) && !vec2.Equals(Vector2.down))
        {
            isClockwise = clockwise;
        }
    }

    public ConveyDirection(Vector2 prePosition, Vector2 selfPosition, Vector2 nextPosition)
    {
        if (VectorUtils.IsAdjoining(selfPosition, prePosition) && VectorUtils.IsAdjoining(selfPosition, nextPosition))
        {
            // With both neighbours adjoining, the two unit steps are summed and normalized, so a
            // turn gives a diagonal and a straight run an axis vector; if neither neighbour
            // adjoins, direction stays zero.
            direction = VectorUtils.GetDirectionNormalized(selfPosition, prePosition) + VectorUtils.GetDirectionNormalized(nextPosition, selfPosition);
            direction.Normalize();
        }
        else if (VectorUtils.IsAdjoining(selfPosition, prePosition))
        {
            direction = VectorUtils.GetDirectionNormalized(selfPosition, prePosition);
        }
        else if (VectorUtils.IsAdjoining(selfPosition, nextPosition))
        {
            direction = VectorUtils.GetDirectionNormalized(nextPosition, selfPosition);
        }
    }


    public ConveyDirection(Vector2 preVector, Vector2 nextVector)
    {
        // These four turns are the clockwise ones; e.g. pre right then next up sums to (1,1),
        // normalized to about (0.707, 0.707), and is flagged clockwise.
        if (preVector.Equals(Vector2.right) && nextVector.Equals(Vector2.up))
        {
            isClockwise = true;
        }
        else if (preVector.Equals(Vector2.down) && nextVector.Equals(Vector2.right))
        {
            isClockwise = true;
        }
        else if (preVector.Equals(Vector2.left) && nextVector.Equals(Vector2.down))
        {
            isClockwise = true;
        }
        else if (preVector.Equals(Vector2.up) && nextVector.Equals(Vector2.left))
        {
            isClockwise = true;
        }

        direction = preVector + nextVector;
        direction.Normalize();
    }

    public bool IsCorner()
    {
        // Diagonals have both components non-zero and axes have one zero, so this is true for
        // corners; the check is exact float comparison with zero.
        return direction.x != 0 && direction.y != 0;
    }

    public void Set(Vector2 vec2, bool clockwise = false)
    {
        direction = vec2;
        isClockwise = clockwise;
    }

    public void SetByLink(Vector2 pre, Vector2 next)
    {
        
    }

    public bool Equals(ConveyDirection conveyDirection)
    {
        // Vector2.Equals compares component by component with no tolerance, so a computed diagonal
        // matches a preset only when both come out identical.
        return isClockwise == conveyDirection.isClockwise && direction.Equals(conveyDirection.direction);
    }

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2})", direction.x, direction.y, isClockwise);
    }
}
