#!/usr/bin/env python3
"""Stand-in for an Aport-212 board on the far end of a host serial port (the factory jig of
Aport212PrdTool), on the other end of a pty pair made by stubs/serial/ports.sh.

It does what the board does for the tool's serial_download:
- its download loader: an XMODEM-1K receiver (polls with 'C', STX/SOH frames, CRC16 0x1021,
  ACK/NAK, EOT) that keeps every file it receives (--save-dir: xmodem_<n>.bin);
- the LPC17xx ISP dialogue of a blank CPU as LPC1768_Boot speaks it ('?', Synchronized, 12000,
  A, U, P, E, W + uuencoded lines + checksum, C), writing a flash image (isp_<n>.bin);
- command lines "X:name=value\\r\\n" answered "A:...\\r\\n" or "E:...\\r\\n":
  S:led=<n>, S:jump=<n>, G:mac=, S:test=<item>, S:rtc=<yyyy-MM-dd HH:mm:ss>.
  Its eeprom holds, from power-on, the --eeprom file or 256 erased bytes, and then the eeprom
  image received (file header 55 AA 1F 80/81). Its MAC is bytes 4..9 of the eeprom; the eeprom
  test fails when the eeprom lacks that header or the MAC is unset;
- after S:jump=1 the firmware answers the UDP search (55 01 AA to port 5000) with that MAC.
  Only run that inside a network namespace.
Each run is a new board on the jig: the ISP sync '?', or the first file after the firmware was
started, puts the stand-in back to its power-on state.

Usage: serial_device.py --port /dev/ttyUSB1 [--save-dir DIR] [--eeprom FILE] [--udp-port 5000]
Prints "ready" once the port is open.
"""
import argparse
import datetime
import os
import select
import socket
import sys
import threading
import time
import tty

SOH, STX, EOT, ACK, NAK = 0x01, 0x02, 0x04, 0x06, 0x15


def crc16(data):
    crc = 0
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) if crc & 0x8000 else (crc << 1)
            crc &= 0xFFFF
    return crc


def is_eeprom(data):
    """An eeprom image starts 55 AA 1F 80 (factory) or 55 AA 1F 81 (user)."""
    return data[:3] == b'\x55\xaa\x1f' and data[3] in (0x80, 0x81)


def log(msg):
    print(msg, flush=True)


class Device:
    def __init__(self, args):
        self.args = args
        self.fd = os.open(args.port, os.O_RDWR | os.O_NOCTTY | os.O_NONBLOCK)
        tty.setraw(self.fd)
        self.buf = bytearray()
        self.files = 0
        self.udp = None
        self.power_eeprom = b'\xff' * 256
        if args.eeprom:
            with open(args.eeprom, 'rb') as f:
                self.power_eeprom = f.read()
        self.power_on()

    def power_on(self):
        """A new board on the jig: nothing of the run before is left."""
        self.eeprom = self.power_eeprom
        self.firmware = False     # a firmware image has been received
        self.running = False      # firmware started by S:jump
        self.clock_offset = datetime.timedelta(0)
        self.led = None
        # XMODEM receive state
        self.xfer = None          # bytearray while a file comes in
        self.blk = 1
        self.frame_start = 0.0
        self.last_frame = 0.0
        # ISP state
        self.isp = None           # None, 'sync', 'freq', 'cmd'
        self.echo = True
        self.unlocked = False
        self.prepared = False
        self.flash = None
        self.ram = bytearray(0x8000)
        self.w_addr = 0
        self.w_left = 0
        self.w_sum = 0
        self.w_data = None        # bytearray while uuencoded lines come in

    # ---- port ----
    def write(self, data):
        while data:
            try:
                n = os.write(self.fd, data)
                data = data[n:]
            except BlockingIOError:
                time.sleep(0.005)

    def reply(self, text):
        self.write(text.encode())

    def save(self, name, data):
        if self.args.save_dir:
            with open(os.path.join(self.args.save_dir, name), 'wb') as f:
                f.write(data)

    def run(self):
        log('ready')
        last_c = 0.0
        while True:
            r, _, _ = select.select([self.fd], [], [], 0.5)
            if r:
                try:
                    data = os.read(self.fd, 4096)
                except (BlockingIOError, OSError):
                    data = b''
                if not data:
                    time.sleep(0.05)
                self.buf += data
                self.process()
            now = time.time()
            # A partial frame that does not complete in 2 s is dropped with NAK; a transfer
            # silent for 10 s is given up.
            if self.xfer is not None and self.buf and now - self.frame_start > 2:
                self.buf.clear()
                self.write(bytes([NAK]))
            if self.xfer is not None and now - self.last_frame > 10:
                self.xfer = None
            # The loader polls with 'C' while nothing is coming in.
            if (self.xfer is None and self.isp is None and not self.buf
                    and now - last_c >= 0.5):
                try:
                    os.write(self.fd, b'C')
                except BlockingIOError:
                    pass
                last_c = now

    def process(self):
        while self.buf:
            b = self.buf[0]
            if self.w_data is None and b in (SOH, STX):
                size = 1024 if b == STX else 128
                if len(self.buf) < size + 5:
                    if self.xfer is None:
                        self.new_file()
                    if self.frame_start == 0:
                        self.frame_start = time.time()
                    self.last_frame = time.time()
                    return
                self.frame(self.buf[:size + 5], size)
                del self.buf[:size + 5]
                self.frame_start = 0
                continue
            if self.w_data is None and b == EOT and self.xfer is not None:
                del self.buf[:1]
                self.end_of_file()
                continue
            if b == ord('\n') or (self.xfer is not None and b not in (SOH, STX, EOT)):
                del self.buf[:1]
                continue
            if b == ord('?') and self.w_data is None:
                del self.buf[:1]
                self.power_on()
                self.isp = 'sync'
                self.reply('Synchronized\r\n')
                continue
            i = self.buf.find(b'\r')
            if i < 0:
                return
            line = self.buf[:i].decode('latin-1')
            del self.buf[:i + 1]
            self.line(line)

    # ---- XMODEM-1K receiver ----
    def frame(self, fr, size):
        if self.xfer is None:
            self.new_file()
        self.last_frame = time.time()
        data = bytes(fr[3:3 + size])
        crc = (fr[3 + size] << 8) | fr[4 + size]
        if fr[1] != (~fr[2] & 0xFF) or crc16(data) != crc:
            self.write(bytes([NAK]))
            return
        if fr[1] == (self.blk - 1) & 0xFF:      # repeated block, already kept
            self.write(bytes([ACK]))
            return
        if fr[1] != self.blk & 0xFF:
            self.write(bytes([NAK]))
            return
        self.xfer += data
        self.blk += 1
        self.write(bytes([ACK]))

    def new_file(self):
        # A file after the firmware was started comes from the next board on the jig.
        if self.running:
            self.power_on()
        self.xfer = bytearray()
        self.blk = 1

    def end_of_file(self):
        data = bytes(self.xfer)
        self.xfer = None
        self.write(bytes([ACK]))
        self.files += 1
        name = 'xmodem_%d.bin' % self.files
        self.save(name, data)
        if is_eeprom(data):
            self.eeprom = data
            kind = 'eeprom mac ' + self.mac()
        elif data[:3] == b'\x55\xaa\xf1':
            self.firmware = True
            kind = 'firmware'
        else:
            kind = 'unknown data'
        log('received %s %d bytes: %s' % (name, len(data), kind))

    # ---- lines: device commands or ISP ----
    def line(self, line):
        if self.w_data is not None:
            self.isp_data(line)
        elif len(line) >= 2 and line[1] == ':' and line[0].isalpha():
            self.command(line)
        elif self.isp is not None:
            self.isp_line(line)

    def mac(self):
        return ':'.join('%02X' % x for x in self.eeprom[4:10])

    def command(self, line):
        kind, _, body = line.partition(':')
        name, _, value = body.partition('=')
        log('cmd ' + line)
        if kind == 'S' and name == 'led':
            self.led = value
            return self.reply('A:led=%s\r\n' % value)
        if kind == 'S' and name == 'jump':
            if not self.firmware:
                return self.reply('E:jump=no firmware\r\n')
            self.running = True
            self.isp = None
            if value == '1':
                self.start_udp()
            return self.reply('A:jump=%s\r\n' % value)
        if kind == 'G' and name == 'mac':
            return self.reply('A:mac=%s\r\n' % self.mac())
        if kind == 'S' and name == 'test':
            if not self.running:
                return self.reply('E:test=%s firmware not running\r\n' % value)
            if value == 'uart232':
                # The command and its answer crossing this UART is the test.
                return self.reply('A:test=uart232\r\n')
            if value == 'eeprom':
                if not is_eeprom(self.eeprom):
                    return self.reply('E:test=eeprom no eeprom header\r\n')
                mac = self.eeprom[4:10]
                if mac in (b'\x00' * 6, b'\xff' * 6):
                    return self.reply('E:test=eeprom mac not set\r\n')
                return self.reply('A:test=eeprom&mac=%s\r\n' % self.mac())
            return self.reply('E:test=%s unknown\r\n' % value)
        if kind == 'S' and name == 'rtc':
            try:
                t = datetime.datetime.strptime(value, '%Y-%m-%d %H:%M:%S')
            except ValueError:
                return self.reply('E:rtc=bad time\r\n')
            self.clock_offset = t - datetime.datetime.now()
            now = datetime.datetime.now() + self.clock_offset
            return self.reply('A:rtc=%s\r\n' % now.strftime('%Y-%m-%d %H:%M:%S'))
        return self.reply('E:%s=unknown command\r\n' % name)

    def isp_line(self, line):
        if self.isp == 'sync':
            if line == 'Synchronized':
                self.isp = 'freq'
                return self.reply('Synchronized\rOK\r\n')
            return
        if self.isp == 'freq':
            if line.isdigit():
                self.isp = 'cmd'
                return self.reply(line + '\rOK\r\n')
            return
        out = line + '\r' if self.echo else ''
        p = line.split()
        code = 0
        if not p:
            return
        try:
            if p[0] == 'A':
                self.echo = p[1] == '1'
            elif p[0] == 'U':
                self.unlocked = p[1] == '23130'
                code = 0 if self.unlocked else 16
            elif p[0] == 'P':
                self.prepared = True
            elif p[0] == 'E':
                if not self.unlocked:
                    code = 15
                elif not self.prepared:
                    code = 9
                else:
                    self.flash = bytearray(b'\xff' * 0x80000)
                    self.flash_len = 0
                    self.files += 1
                    self.flash_name = 'isp_%d.bin' % self.files
                    self.prepared = False
            elif p[0] == 'W':
                self.w_addr = int(p[1]) - 0x10000000
                self.w_left = int(p[2])
                self.w_data = bytearray()
                self.w_sum = 0
            elif p[0] == 'C':
                dst, src, n = int(p[1]), int(p[2]) - 0x10000000, int(p[3])
                if not self.unlocked:
                    code = 15
                elif not self.prepared or self.flash is None:
                    code = 9
                else:
                    self.flash[dst:dst + n] = self.ram[src:src + n]
                    self.flash_len = max(self.flash_len, dst + n)
                    self.prepared = False
                    self.firmware = True
                    self.save(self.flash_name, bytes(self.flash[:self.flash_len]))
            else:
                code = 1
        except (IndexError, ValueError):
            code = 12
        self.reply(out + '%d\r\n' % code)

    def isp_data(self, line):
        if self.w_left > 0:
            n = (ord(line[0]) - 32) & 0x3F
            raw = bytearray()
            for k in range(1, len(line) - 3, 4):
                v = 0
                for ch in line[k:k + 4]:
                    v = (v << 6) | ((ord(ch) - 32) & 0x3F)
                raw += bytes([(v >> 16) & 0xFF, (v >> 8) & 0xFF, v & 0xFF])
            raw = raw[:n]
            self.w_data += raw
            self.w_sum += sum(raw)
            self.w_left -= n
            return
        # the checksum line after the data
        if line.strip().isdigit() and int(line) == self.w_sum:
            self.ram[self.w_addr:self.w_addr + len(self.w_data)] = self.w_data
            self.w_data = None
            return self.reply('OK\r\n')
        self.w_data = None
        self.reply('RESEND\r\n')

    # ---- firmware: UDP search answer ----
    def start_udp(self):
        if self.udp is not None:
            return
        s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
        s.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
        try:
            s.bind(('', self.args.udp_port))
        except OSError as e:
            log('udp: %s' % e)
            return
        self.udp = s
        threading.Thread(target=self.udp_loop, daemon=True).start()

    def udp_loop(self):
        while True:
            data, addr = self.udp.recvfrom(1024)
            if data[:3] == b'\x55\x01\xaa' and self.running:
                self.udp.sendto(b'\xaa\x01\x06' + bytes(self.eeprom[4:10]) + b'\x55', addr)
                log('udp search from %s:%d' % addr)


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('--port', required=True)
    ap.add_argument('--save-dir')
    ap.add_argument('--eeprom')
    ap.add_argument('--udp-port', type=int, default=5000)
    Device(ap.parse_args()).run()


if __name__ == '__main__':
    main()
