using System;
using System.Collections;
using UnityEngine;

public enum NaturalComparerOptions {
    None
}

public enum NaturalComparerDirection {
    Ascending
}

//! @details Compares strings in natural order ("Item 2" before "Item 10") through StringLogicalComparer.
public class NaturalComparer : IComparer {
    private NaturalComparerOptions options;
    private NaturalComparerDirection direction;

    public NaturalComparer(NaturalComparerOptions options, NaturalComparerDirection direction) {
        this.options = options;
        this.direction = direction;
    }

    public int Compare(object x, object y) {
        return StringLogicalComparer.Compare((string)x, (string)y);
    }
}

//! Exception launched when a matching error is encountered.
public class NaturalComparerException : Exception {
    public NaturalComparerException(string msg) : base(msg) { }
}

//! @details Converts string objects to numbers and compares them. If either object cannot be converted to a number,
//! the order value itself is returned.
public class NumericComparer : IComparer {
    private OrderType order;

    //! @param order See OrderType.
    public NumericComparer(OrderType order) {
        this.order = order;
    }
    //! @param x First object to compare.
    //! @param y Second object to compare.
    //! @return Returns the sign of the comparison adjusted by the order, or the order value if the objects are not numbers.
    public int Compare(object x, object y) {
        float valuex, valuey;
        // The casts throw for arguments that are not strings. A null string only fails to parse.
        bool isXNumber = float.TryParse((string)x, out valuex);
        bool isYNumber = float.TryParse((string)y, out valuey);

        if (isXNumber && isYNumber) {
            int sign = valuex < valuey ? -1 : valuex > valuey ? 1 : 0;
            // The sign is multiplied by the negated order value. With an order of 1, comparing 2
            // with 5 returns 1, so the results come out descending.
            return sign * -(int)order;
        } else {
            return (int)order;
        }
    }
}
