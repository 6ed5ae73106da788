# Stand-in for the Modbus slave side of a networked serial/IO device: Modbus TCP (MBAP) on a
# TCP port and Modbus RTU or ASCII on a serial line (a pty end). It holds coils and holding
# registers; discrete inputs read back the coils (outputs wired to inputs). FC 01 02 03 05 06
# 0F 10; other codes and bad addresses/quantities get exception replies.
import os
import select
import termios
import threading
import time
import tty

SIZE = 256


class Slave:
    def __init__(self, registers):
        self.coils = [0] * SIZE
        self.regs = [0] * SIZE
        for i, v in enumerate(registers[:SIZE]):
            self.regs[i] = v & 0xffff
        self.lock = threading.Lock()

    def pdu(self, p):
        """Reply PDU for request PDU p (function code first)."""
        fc = p[0]
        exc = lambda code: bytes([fc | 0x80, code])
        if fc not in (1, 2, 3, 5, 6, 15, 16):
            return exc(1)
        if len(p) < 5:
            return exc(3)
        addr, val = (p[1] << 8) | p[2], (p[3] << 8) | p[4]
        with self.lock:
            if fc in (1, 2):
                if not 1 <= val <= 2000:
                    return exc(3)
                if addr + val > SIZE:
                    return exc(2)
                out = bytearray((val + 7) // 8)
                for i in range(val):
                    out[i // 8] |= self.coils[addr + i] << (i % 8)
                return bytes([fc, len(out)]) + bytes(out)
            if fc == 3:
                if not 1 <= val <= 125:
                    return exc(3)
                if addr + val > SIZE:
                    return exc(2)
                return bytes([fc, 2 * val]) + b''.join(r.to_bytes(2, 'big') for r in self.regs[addr:addr + val])
            if fc == 5:
                if val not in (0, 0xff00):
                    return exc(3)
                if addr >= SIZE:
                    return exc(2)
                self.coils[addr] = int(val == 0xff00)
                return bytes(p[:5])
            if fc == 6:
                if addr >= SIZE:
                    return exc(2)
                self.regs[addr] = val
                return bytes(p[:5])
            # 0F / 10: the values are taken from the bytes after the byte count, as many as the
            # quantity needs (DormeVan's Form_Modbus sends two value bytes whatever the count says).
            data = p[6:]
            need = (val + 7) // 8 if fc == 15 else 2 * val
            if val < 1 or val > (1968 if fc == 15 else 123) or len(p) < 6 or len(data) < need:
                return exc(3)
            if addr + val > SIZE:
                return exc(2)
            for i in range(val):
                if fc == 15:
                    self.coils[addr + i] = (data[i // 8] >> (i % 8)) & 1
                else:
                    self.regs[addr + i] = (data[2 * i] << 8) | data[2 * i + 1]
            return bytes(p[:5])


def crc16(data):
    crc = 0xffff
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xa001 if crc & 1 else crc >> 1
    return crc


def lrc(data):
    """Modbus ASCII LRC: two's complement of the 8-bit sum of the data bytes (address + PDU)."""
    return (-sum(data)) & 0xff


def serve_tcp_conn(slave, conn, stop):
    buf = b''
    while not stop.is_set():
        try:
            chunk = conn.recv(1024)
        except OSError:
            return
        if not chunk:
            return
        buf += chunk
        while len(buf) >= 7:
            ln = (buf[4] << 8) | buf[5]
            rest = len(buf) - 6
            if rest < ln:
                break
            n = 6 + ln
            frame, buf = buf[:n], buf[n:]
            if len(frame) < 8:
                continue
            r = slave.pdu(frame[7:])
            try:
                conn.sendall(frame[:4] + (len(r) + 1).to_bytes(2, 'big') + frame[6:7] + r)
            except OSError:
                return


class SerialSlave(threading.Thread):
    """RTU or ASCII slave on a serial device path (opened raw with termios)."""

    def __init__(self, slave, path, mode, unit, stop):
        super().__init__(daemon=True)
        self.slave, self.path, self.mode, self.unit, self.stop = slave, path, mode, unit, stop
        self.fd = None

    def open(self):
        fd = os.open(self.path, os.O_RDWR | os.O_NOCTTY | os.O_NONBLOCK)
        tty.setraw(fd, termios.TCSANOW)
        self.fd = fd

    def answer(self, req):
        """Reply bytes (without framing) for request bytes uid+PDU, or None for no reply."""
        if len(req) < 2 or req[0] not in (self.unit, 0):
            return None
        r = self.slave.pdu(req[1:])
        return None if req[0] == 0 else bytes([req[0]]) + r

    def frames_rtu(self, buf):
        # a frame ends where the CRC over the bytes so far matches its last two bytes
        for n in range(4, len(buf) + 1):
            if crc16(buf[:n - 2]) == buf[n - 2] | (buf[n - 1] << 8):
                return buf[:n - 2], buf[n:]
        return None, buf

    def run(self):
        buf = b''
        last = time.time()
        while not self.stop.is_set():
            try:
                if self.fd is None:
                    self.open()
                r, _, _ = select.select([self.fd], [], [], 0.2)
                if not r:
                    continue
                chunk = os.read(self.fd, 1024)
                if not chunk:
                    raise OSError('closed')
            except OSError:
                if self.fd is not None:
                    os.close(self.fd)
                    self.fd = None
                time.sleep(0.5)
                continue
            if time.time() - last > 0.1:
                buf = b''           # bytes left from before a pause were an incomplete frame
            buf += chunk
            last = time.time()
            while buf:
                if self.mode == 'rtu':
                    req, buf = self.frames_rtu(buf)
                    if req is None:
                        break
                    rep = self.answer(req)
                    out = rep + crc16(rep).to_bytes(2, 'little') if rep else None
                else:
                    i = buf.find(b'\r\n')
                    if i < 0:
                        break
                    line, buf = buf[:i], buf[i + 2:]
                    s = line.find(b':')
                    if s < 0 or len(line) - s < 5:
                        continue
                    body = line[s + 1:-2]
                    try:
                        req = bytes.fromhex(body.decode('ascii'))
                        ok = lrc(req) == int(line[-2:], 16)
                    except ValueError:
                        continue
                    rep = self.answer(req) if ok else None
                    if rep:
                        hx = rep.hex().upper().encode('ascii')
                        out = b':' + hx + ('%02X' % lrc(rep)).encode('ascii') + b'\r\n'
                    else:
                        out = None
                if out:
                    try:
                        os.write(self.fd, out)
                    except OSError:
                        pass
