/*
 * Holds five integer fields for one block (size, offset, strip, type and id) behind plain get and
 * set methods. Only id is given at construction, so size, offset, strip and type stay at zero
 * until they are set.
 */
using Model;

namespace IV_Model.Exporters
{
    public class BlockInfo
    {
        public int size;
        public int offset;
        public int strip;
        public int type;
        public int id;

        /// <summary>
        /// The setters store any int unchecked, and the fields are public, so values can also be
        /// changed without going through these methods.
        /// </summary>
        public BlockInfo(int id)
        {
            this.id = id;
        }

        public void setId(int id)
        {
            this.id = id;
        }

        public int getId()
        {
            return this.id;
        }
        public int getOffset()
        {
            return this.offset;
        }

        public void setOffset(int offset)
        {
            this.offset = offset;
        }

        public int getSize()
        {
            return this.size;
        }

        public void setSize(int size)
        {
            this.size = size;
        }

        public int getStrip()
        {
            return this.strip;
        }

        public void setStrip(int strip)
        {
            this.strip = strip;
        }

        public int getType()
        {
            return this.type;
        }

        public void setType(int type)
        {
            this.type = type;
        }
    }
}
